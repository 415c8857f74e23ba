/*
 * Pools copies of a template projectile: Emit reuses an inactive copy or instantiates a new one,
 * places it at the template's pose and launches it with this transform and the owner's facing.
 */
using System.Collections.Generic;
using UnityEngine;

// Генерирует снаряды
public class ProjectileEmitter : MonoBehaviour
{
    public Projectile Origin => _origin;

    [SerializeField] Projectile _origin;

    readonly List<Projectile> _projectiles = new List<Projectile>();
    BasePersonController _person;


    void Awake()
    {
        // The template is deactivated so it serves only as the source for copies.
        _origin.gameObject.SetActive(false);
        _person = GetComponentInParent<BasePersonController>();
    }

    // Переиспользует старые и при необходимости создает новые снаряды
    public void Emit()
    {
        Projectile projectile = null;

        // The loop doesn't break, so the last inactive projectile in the list is chosen.
        foreach (var item in _projectiles)
        {
            if (item.gameObject.activeSelf)
                continue;

            projectile = item;
        }

        if (projectile == null)
        {
            projectile = Instantiate(_origin);
            _projectiles.Add(projectile);
        }

        projectile.transform.position = _origin.transform.position;
        projectile.transform.rotation = _origin.transform.rotation;

        projectile.Launch(transform, _person.IsRight);
    }
}
