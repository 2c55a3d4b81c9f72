// Stand-in for UnityScript's Array: a List<object> with the members the scripts call.
using System.Collections.Generic;

namespace UnityScript.Lang
{
    public class Array : List<object>
    {
        public int length => Count;

        public void Push(object value)
        {
            Add(value);
        }
    }
}
