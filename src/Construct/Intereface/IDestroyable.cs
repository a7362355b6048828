namespace Construct.Intereface
{
    /// <summary>
    /// A part of a building that reacts when the building is dismantled.
    /// </summary>
    public interface IDestroyable
    {
        void OnDestroyed();
    }
}
