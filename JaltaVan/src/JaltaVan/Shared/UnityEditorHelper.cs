#if UNITY_EDITOR
using UnityEngine;
using UnityEditor;

namespace JaltaVan.Shared
{
    public class UnityEditorHelper : IUnityEditorHelper
    {
        public void AddUpdateListener(System.Action listener)
        {
            EditorApplication.update += listener;
        }

        public void RemoveUpdateListener(System.Action listener)
        {
            EditorApplication.update -= listener;
        }

        public bool IsPrefab(GameObject testObject)
        {
            return EditorUtility.IsPersistent(testObject as Object);
        }
   }
}
#else
using System;

namespace JaltaVan.Shared
{
    public class UnityEditorHelper : IUnityEditorHelper
    {
        static Action dv;
        private Action
            listeners = delegate { };

        public void AddUpdateListener(Action listener)
        {
        }

        public void RemoveUpdateListener(Action listener)
        {
        }

        void Update()
        {
            listeners();
        }

        public bool IsPrefab(UnityEngine.GameObject testObject)
        {
            return false;
        }
   }
}
#endif
