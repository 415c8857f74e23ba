// Описание одной фразы диалога в диалоговом окне
public class Dialog
{
    /// <summary>
    /// All fields are set once here and can't change afterwards.
    /// </summary>
    public Dialog(string type, string text, bool isCinematic = true)
    {
        Type = type;
        Text = text;
        IsCinematic = isCinematic;
    }

    // Тип вызвавшего диалог (босс, игрок и т.д.)
    public string Type { get; private set; }
    /// <summary>
    /// The phrase shown in the dialog window.
    /// </summary>
    public string Text { get; private set; }
    // Должны ли показываться в диалоговом окне черные полоски, чтобы голос не перекрыл анимации событий игры
    public bool IsCinematic { get; private set; }
}
