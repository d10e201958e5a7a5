namespace JALNERO
{
    /// <summary>
    /// Base of the game's services: one lazily created instance per type, shared by every caller
    /// (<c>EditorEvents.GetInstance()</c> and <c>Service&lt;EditorEvents&gt;.GetInstance()</c> are the same).
    /// </summary>
    public class Service<T> where T : class, new()
    {
        private static T instance;

        public static T GetInstance()
        {
            if (instance == null)
            {
                instance = new T();
            }
            return instance;
        }
    }
}
