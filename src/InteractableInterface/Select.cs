namespace InteractableInterface
{
    /// <summary>
    /// One interface element a quest step points at, by the uid of its InteractableComponent.
    /// </summary>
    [System.Serializable]
    public class Select
    {
        public string Uid;
    }
}
