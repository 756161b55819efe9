/*
 * IsMono returns true when the type named "Mono.Runtime" resolves by name, and it checks this
 * again on every read.
 */
using System;

namespace PRINETOR.Print.Model
{
 public  class RuntimeHelper
    {
        public static bool IsMono
        {
            get
            {
                return Type.GetType("Mono.Runtime") != null;
            }
        }
    }
}
