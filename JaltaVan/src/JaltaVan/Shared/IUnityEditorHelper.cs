/*
 * Declares adding and removing update listeners and testing whether a GameObject is a prefab.
 */
namespace JaltaVan.Shared
{
    public interface IUnityEditorHelper
    {
        void AddUpdateListener(System.Action listener);

        void RemoveUpdateListener(System.Action listener);

        bool IsPrefab(UnityEngine.GameObject testObject);
    }
}
