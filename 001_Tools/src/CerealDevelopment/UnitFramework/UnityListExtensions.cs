using CerealDevelopment.LifetimeManagement;

namespace CerealDevelopment.UnitFramework
{
    public static class UnityListExtensions
    {
        /// <summary>
        /// Makes a list owned by this object and hands it out for further setup.
        /// </summary>
        public static UnityList<T> UList<T>(this LifetimeMonoBehaviour owner, out UnityList<T> list) where T : class
        {
            list = new UnityList<T> { owner = owner };
            return list;
        }
    }
}
