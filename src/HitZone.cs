/*
 * Makes the collider a trigger and records the BasePersonController found on this object or a
 * parent.
 */
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class HitZone : MonoBehaviour
{
    public BasePersonController Person { get; private set; }


    private void Start()
    {
        Person = transform.GetComponentInParent<BasePersonController>();

        GetComponent<Collider>().isTrigger = true;
    }
}
