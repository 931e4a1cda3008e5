namespace SyteVia.API.Common.Interfaces
{
    /// <summary>
    /// Interface indicating that the type supports deep cloning.
    /// </summary>
    public interface IDeepCloneable
    {
        /// <summary>
        /// Creates a deep copy of the instance.
        /// </summary>
        /// <returns>A duplication of the object as a deep clone.</returns>
        object DeepClone();
    }

}
