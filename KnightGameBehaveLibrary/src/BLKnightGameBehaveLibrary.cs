/*
 * Maps tree types to concrete tree classes and back, caches each tree's serialized asset bytes by
 * index, and classifies numeric node ids. The static methods share one lazily created instance
 * whose dictionary holds the cached bytes, so a resource is read at most once per index.
 */
using System.Collections.Generic;
using Behave.Runtime;

public class BLKnightGameBehaveLibrary {
  public enum PriorityType {
    Unknown = 0,
  }

  public enum ActionType {
    AcquireTarget = 1,
    ApproachTarget = 2,
    AttackTarget = 3,
    ValidateTargetAsEnemy = 4,
    Unknown = 5,
  }

  public enum DecoratorType {
    Unknown = 6,
  }

  public enum ContextType {
    Unknown = 1,
  }

  public enum TreeType {
    DubiousFriendTree = 0,
    EnemyFodderTree = 1,
    Unknown = 2,
  }

  private static BLKnightGameBehaveLibrary instance;
  private Dictionary<int, byte[]> data = new Dictionary<int, byte[]>();

  private static BLKnightGameBehaveLibrary Instance {
    get {
      if (instance == null) {
        instance = new BLKnightGameBehaveLibrary();
      }
      return instance;
    }
  }

  public static byte[] TreeAssetData(int treeIDX, Tree tree) {
    // The resource is loaded on the first request for an index; later calls return the cached
    // array.
    if (!Instance.data.ContainsKey(treeIDX)) {
      Instance.data[treeIDX] = Resources.GetByteResource("BLKnightGameBehaveLibraryT" + treeIDX, System.Reflection.Assembly.GetExecutingAssembly());
    }
    return Instance.data[treeIDX];
  }

  /// <summary>
  /// A matching type is built directly; any other type falls through to the IAgent overload, so
  /// EnemyFodderTree with this agent still yields a T1 tree.
  /// </summary>
  public static Tree InstantiateTree(TreeType treeType, BAKnightGameBehaveLibrary_DubiousFriendBlueprint agent) {
    switch (treeType) {
      case TreeType.DubiousFriendTree:
        return new BTKnightGameBehaveLibraryT0(agent);
    }
    return InstantiateTree(treeType, (IAgent) agent);
  }

  public static Tree InstantiateTree(TreeType treeType, BAKnightGameBehaveLibrary_EnemyFodderBlueprint agent) {
    switch (treeType) {
      case TreeType.EnemyFodderTree:
        return new BTKnightGameBehaveLibraryT1(agent);
    }
    return InstantiateTree(treeType, (IAgent) agent);
  }

  public static Tree InstantiateTree(TreeType treeType, IAgent agent) {
    switch (treeType) {
      case TreeType.DubiousFriendTree:
        return new BTKnightGameBehaveLibraryT0(agent);
      case TreeType.EnemyFodderTree:
        return new BTKnightGameBehaveLibraryT1(agent);
    }
    // Unknown, or any value without a case, gives null.
    return null;
  }

  /// <summary>
  /// Inverse of InstantiateTree; null or any other tree gives Unknown.
  /// </summary>
  public static TreeType Type(Tree tree) {
    if (tree is BTKnightGameBehaveLibraryT0) {
      return TreeType.DubiousFriendTree;
    }
    if (tree is BTKnightGameBehaveLibraryT1) {
      return TreeType.EnemyFodderTree;
    }
    return TreeType.Unknown;
  }

  public static bool IsAction(int id) {
    // Covers ActionType values 1 to 5, Unknown included.
    return 1 <= id && id <= 5;
  }

  public static bool IsDecorator(int id) {
    // Matches only 6, the single DecoratorType value.
    return 6 <= id && id <= 6;
  }
}
