/*
 * Searches a transform, then its children depth-first, returning the first one with the given name
 * or null.
 */
using UnityEngine;

public static class UnityExtensions
{
    public static Transform Search(this Transform target, string name)
  {
      if(target.name == name) return target;
    
      for(int i = 0; i < target.childCount; ++i)
      {
          Transform result = Search(target.GetChild(i), name);
          if(result != null) return result;
      }
    
      return null;
  }
}
