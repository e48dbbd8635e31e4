/*
 * Reflection and layer helpers for the editor. GetType resolves a class by its full name in the
 * first loaded assembly whose name contains Assembly-CSharp-firstpass; it logs an error and
 * returns null if either the assembly or the type is missing. GetLayerMask builds a bit mask from
 * layer names.
 */
using System;
using System.Reflection;
using UnityEngine;
using UnityEditor;
using Telnefen.SceneEditor;


namespace SceneEditor.Utils
{
    public class ProxyUtils
    {
        public static Type GetType(string classFullName)
        {
            Assembly assembly = null;
            foreach (Assembly ass in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (ass.FullName.IndexOf("Assembly-CSharp-firstpass") >= 0)
                {
                    assembly = ass;
                    break;
                }
            }

            if (null == assembly)
            {
                Debug.LogError("没有找到程序集:Assembly-CSharp-firstpass.dll");
                return null;
            }

            Type type = assembly.GetType(classFullName);
            if (type == null)
            {
                // A missing type is only logged, and null is still returned; the log message
                // points to the CreationProxyCode menu command that copies the proxy code.
                Debug.LogError("读取类" + classFullName + "失败,请执行CreationProxyCode功能~!" + assembly.FullName);

            }
            return type;
        }

        public static int GetLayerMask(string[] layers)
        {
            int mask = 0;
            for (int i = 0; i < layers.Length; ++i)
            {
                // Each layer index sets one bit: layers 8 and 9 give 0x300, and an empty array
                // gives 0.
                mask |= 1 << LayerMask.NameToLayer(layers[i]);
            }
            return mask;
        }
    }
}
