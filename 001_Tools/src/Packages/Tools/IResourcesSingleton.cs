namespace Packages.Tools {
    /// <summary>
    /// Marks an asset type with one instance, loaded from Resources under the type's name before
    /// the first scene.
    /// </summary>
    public interface IResourcesSingleton {
    }
}
