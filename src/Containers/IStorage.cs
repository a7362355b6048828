using Containers.Models;

namespace Containers
{
    /// <summary>
    /// A row of cells with a uid; Fire tells its listeners that the cells changed.
    /// </summary>
    public interface IStorage
    {
        string Uid { get; }
        Cell[] Cells { get; }
        void Clear();
        void Fire();
    }
}
