/*
 * Picks a random element or index from a list or any sequence, using Unity's Random.
 */
using System.Collections.Generic;
using System.Linq;
using Random = UnityEngine.Random;

public static class IEnumerableExtensions
{
   public static T GetRandom<T>(this List<T> source) 
   {
      return source[source.GetRandomIndex()];
   }

   public static int GetRandomIndex<T>(this List<T> source)
   {
      // The upper bound is exclusive, so results run 0 to Count-1; an empty list yields 0, which
      // then fails as an index.
      return Random.Range(0, source.Count);
   }
   
   
   public static T GetRandom<T>(this IEnumerable<T> source)
   {
      var list = source.ToList();
      return list[list.GetRandomIndex()];
   }
   
   
}
