/*
 * Holds a behaviour library's trees, agent blueprints and mandatory action and context names, and
 * keeps derived, sorted name lists for the editor. Trees point back to the library through a link
 * that the serialization hooks clear before writing and restore after writing and after reading.
 * UpdateStrings rebuilds per-tree name caches, on load for every tree and for the tree being left
 * whenever the selection changes, and these caches feed the additional and combined action and
 * context lists. Add and Remove methods ignore duplicates and missing items, and otherwise mark
 * the library dirty. Its dirty state also counts every tree, every blueprint and the debugger
 * settings. Whole libraries can be converted from the older asset model, merged in or partly
 * exported, with tree references redirected to the copies.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;
using ProtoBuf;

namespace Behave.NewAssets {
	[ProtoContract(Name=@"Library")]
	internal class Library : Behave.NewAssets.Asset {
		/// <summary>
		/// Current blueprint selection, not serialized; Remove clears it when the selected
		/// blueprint is taken out.
		/// </summary>
		private Behave.NewAssets.AgentBlueprint m_SelectedAgentBlueprint;

		/// <summary>
		/// Selected mandatory action name, reset to null when RemoveAction removes that name.
		/// </summary>
		private string m_SelectedMandatoryAction;

		private string m_SelectedMandatoryContext;

		private const string kTreeNamePrefix = "NewTree";

		private const string kAgentBlueprintNamePrefix = "NewAgentBlueprint";

		/// <summary>
		/// AsReference makes protobuf-net write each tree once and refer to it elsewhere, so a tree
		/// reached from several places in the graph deserializes as a single instance.
		/// </summary>
		[ProtoMember(1, AsReference=true, Name=@"Trees")]
		internal List<Behave.NewAssets.Tree> m_Trees = new List<Behave.NewAssets.Tree>();

		[ProtoMember(2, AsReference=true, Name=@"AgentBlueprints")]
		internal List<Behave.NewAssets.AgentBlueprint> m_AgentBlueprints = new List<Behave.NewAssets.AgentBlueprint>();

		/// <summary>
		/// AddAction stores names here in cleaned form, and each change must be followed by
		/// UpdateCombinedLists so the combined list stays current.
		/// </summary>
		[ProtoMember(3, Name=@"MandatoryActions")]
		internal List<string> m_MandatoryActions = new List<string>();

		[ProtoMember(4, Name=@"MandatoryContexts")]
		internal List<string> m_MandatoryContexts = new List<string>();

		[ProtoMember(5, Name=@"DebuggerSettings")]
		internal Behave.NewAssets.DebuggerSettings m_DebuggerSettings = new Behave.NewAssets.DebuggerSettings();

		/// <summary>
		/// Stack of selected trees: the last entry is the current selection, and the earlier ones
		/// let SelectPreviousTree step back. Null and repeated trees can both be pushed.
		/// </summary>
		private List<Behave.NewAssets.Tree> m_SelectedTreeHistory = new List<Behave.NewAssets.Tree>();

		/// <summary>
		/// Maps each non-empty context string to the components using it; UpdateStrings rebuilds it
		/// one tree at a time.
		/// </summary>
		private Behave.NewAssets.StringReferenceCache<Behave.NewAssets.Component> m_ContextsReferences = new Behave.NewAssets.StringReferenceCache<Behave.NewAssets.Component>();

		private Behave.NewAssets.StringReferenceCache<Behave.NewAssets.Action> m_ActionsReferences = new Behave.NewAssets.StringReferenceCache<Behave.NewAssets.Action>();

		/// <summary>
		/// Keyed by each Action's StringParameter, and its Strings back the StringParameters
		/// property.
		/// </summary>
		private Behave.NewAssets.StringReferenceCache<Behave.NewAssets.Action> m_StringParametersReferences = new Behave.NewAssets.StringReferenceCache<Behave.NewAssets.Action>();

		/// <summary>
		/// Keyed by the output name paired with each priority selector connection; entries belong
		/// to the tree of the connection's source.
		/// </summary>
		private Behave.NewAssets.StringReferenceCache<Behave.NewAssets.Connection> m_PrioritiesReferences = new Behave.NewAssets.StringReferenceCache<Behave.NewAssets.Connection>();

		/// <summary>
		/// Action names used in trees but not declared mandatory, sorted; UpdateStrings(tree)
		/// rebuilds it.
		/// </summary>
		private List<string> m_AdditionalActions = new List<string>();

		/// <summary>
		/// Sorted union of mandatory and additional actions, rebuilt by UpdateCombinedLists and
		/// returned as is by Actions.
		/// </summary>
		private List<string> m_AllActions = new List<string>();

		private List<string> m_AdditionalContexts = new List<string>();

		private List<string> m_AllContexts = new List<string>();

		
		public Library() {
		}

		
		/// <summary>
		/// Converts an older-format library in two passes. First every tree gets an empty shell
		/// named "collection/tree" (for example "Enemies/Patrol"), so ConvertFrom can resolve a
		/// reference to any other tree through treeMapping whatever order the conversion runs in.
		/// Blueprints come last, because their supported trees must map to trees that already
		/// exist. A supported tree not found in any collection makes the dictionary lookup throw
		/// KeyNotFoundException.
		/// </summary>
		public Library(Behave.Assets.Library original) {
			Dictionary<Behave.Assets.Tree, Behave.NewAssets.Tree> treeMapping = new Dictionary<Behave.Assets.Tree, Behave.NewAssets.Tree>();
			foreach (Behave.Assets.Collection collection in original.Collections) {
				foreach (Behave.Assets.Tree tree in collection.Trees) {
					treeMapping[tree] = new Behave.NewAssets.Tree((System.String.Format("{0}/{1}", collection.Name, tree.Name)), this);
				}
			}
			foreach (Behave.Assets.Tree originalTree in treeMapping.Keys) {
				treeMapping[originalTree].ConvertFrom(originalTree, treeMapping);
			}
			foreach (Behave.Assets.AgentBlueprint originalBlueprint in original.AgentBlueprints) {
				Behave.NewAssets.AgentBlueprint agentBlueprint = this.Add((new Behave.NewAssets.AgentBlueprint(originalBlueprint.Name)));
				agentBlueprint.BaseClass = originalBlueprint.BaseClass;
				foreach (Behave.Assets.Tree supportedTree in originalBlueprint.SupportedTrees) {
					agentBlueprint.Add(treeMapping[supportedTree]);
				}
			}
		}

		
		/// <summary>
		/// Restores the tree back-links and rebuilds all name caches, since neither is part of the
		/// serialized data.
		/// </summary>
		[ProtoAfterDeserialization]
		internal void OnDeserialized() {
			this.UpdateTreeReferences();
			this.UpdateStrings();
		}

		
		/// <summary>
		/// Clears each tree's library back-link so it is not written; OnPostSerialisation restores
		/// it once writing is done.
		/// </summary>
		[ProtoBeforeSerialization]
		internal void OnPreSerialization() {
			foreach (Behave.NewAssets.Tree tree in this.m_Trees) {
				tree.m_Library = null;
			}
		}

		
		[ProtoAfterSerialization]
		internal void OnPostSerialisation() {
			this.UpdateTreeReferences();
		}

		
		private void UpdateTreeReferences() {
			foreach (Behave.NewAssets.Tree tree in this.m_Trees) {
				tree.m_Library = this;
			}
		}

		
		/// <summary>
		/// Refreshes the name caches for one tree. First it drops every cached entry that belongs
		/// to the tree, judging priority entries by the tree of the connection's source. Then it
		/// registers the tree's current components again: action names and string parameters from
		/// Action components, one priority name per output connection, and contexts only when
		/// non-empty. Finally the sorted additional lists and the combined lists are rebuilt from
		/// the caches.
		/// </summary>
		public void UpdateStrings(Behave.NewAssets.Tree tree) {
			this.m_ContextsReferences.RemoveRange(this.m_ContextsReferences.References.Where(delegate(Behave.NewAssets.Component c) {
				return c.Tree == tree;
			}));
			this.m_ActionsReferences.RemoveRange(this.m_ActionsReferences.References.Where(delegate(Behave.NewAssets.Action c) {
				return c.Tree == tree;
			}));
			this.m_StringParametersReferences.RemoveRange(this.m_StringParametersReferences.References.Where(delegate(Behave.NewAssets.Action c) {
				return c.Tree == tree;
			}));
			this.m_PrioritiesReferences.RemoveRange(this.m_PrioritiesReferences.References.Where(delegate(Behave.NewAssets.Connection c) {
				return c.From.Tree == tree;
			}));
			foreach (Behave.NewAssets.Component component in tree.Components) {
				if (component is Behave.NewAssets.Action) {
					Behave.NewAssets.Action action = ((Behave.NewAssets.Action)(component));
					this.m_ActionsReferences.UpdateReference(action, action.Name);
					this.m_StringParametersReferences.UpdateReference(action, action.StringParameter);
				} else if (component is Behave.NewAssets.PrioritySelector) {
					Behave.NewAssets.PrioritySelector prioritySelector = ((Behave.NewAssets.PrioritySelector)(component));
					// OutputNames is read at the same index as Output, so it needs at least
					// Output.Count entries.
					for (System.Int32 i = 0; i < prioritySelector.Output.Count; i++) {
						this.m_PrioritiesReferences.UpdateReference(prioritySelector.Output[i], prioritySelector.OutputNames[i]);
					}
				}
				if (!(System.String.IsNullOrEmpty(component.Context))) {
					this.m_ContextsReferences.UpdateReference(component, component.Context);
				}
			}
			this.m_ContextsReferences.Cleanup();
			this.m_ActionsReferences.Cleanup();
			this.m_StringParametersReferences.Cleanup();
			this.m_PrioritiesReferences.Cleanup();
			// Additional names leave out mandatory ones, so a name used in a tree that is also
			// declared mandatory appears only in the mandatory list.
			this.m_AdditionalActions.Clear();
			this.m_AdditionalActions.AddRange(this.m_ActionsReferences.Strings.Where(delegate(System.String name) {
				return !(this.m_MandatoryActions.Contains(name));
			}));
			this.m_AdditionalActions.Sort();
			this.m_AdditionalContexts.Clear();
			this.m_AdditionalContexts.AddRange(this.m_ContextsReferences.Strings.Where(delegate(System.String name) {
				return !(this.m_MandatoryContexts.Contains(name));
			}));
			this.m_AdditionalContexts.Sort();
			this.UpdateCombinedLists();
		}

		
		/// <summary>
		/// Joins the mandatory and additional names and sorts them. The additional lists already
		/// leave out mandatory names, so the overlap between the two adds no duplicate. AddAction,
		/// RemoveAction, AddContext and RemoveContext call this after changing a mandatory list.
		/// </summary>
		private void UpdateCombinedLists() {
			this.m_AllActions.Clear();
			this.m_AllActions.AddRange(this.m_MandatoryActions);
			this.m_AllActions.AddRange(this.m_AdditionalActions);
			this.m_AllActions.Sort();
			this.m_AllContexts.Clear();
			this.m_AllContexts.AddRange(this.m_MandatoryContexts);
			this.m_AllContexts.AddRange(this.m_AdditionalContexts);
			this.m_AllContexts.Sort();
		}

		
		/// <summary>
		/// Full rebuild: it empties all four caches, then runs the per-tree refresh on each tree in
		/// list order.
		/// </summary>
		public void UpdateStrings() {
			this.m_ContextsReferences.Clear();
			this.m_ActionsReferences.Clear();
			this.m_StringParametersReferences.Clear();
			this.m_PrioritiesReferences.Clear();
			foreach (Behave.NewAssets.Tree tree in this.m_Trees) {
				this.UpdateStrings(tree);
			}
		}

		
		public ReadOnlyCollection<Behave.NewAssets.Tree> Trees {
			get {
				return this.m_Trees.AsReadOnly();
			}
		}

		
		public ReadOnlyCollection<Behave.NewAssets.AgentBlueprint> AgentBlueprints {
			get {
				return this.m_AgentBlueprints.AsReadOnly();
			}
		}

		
		/// <summary>
		/// Appends "1" when the value equals "unknown" ignoring case, so "Unknown" becomes
		/// "Unknown1"; any other value passes through unchanged.
		/// </summary>
		private static string NoUnknown(string value) {
			return value.ToLower().Equals("unknown") ? value + "1" : value;
		}

		
		/// <summary>
		/// Null or empty gives "_". Otherwise the name is trimmed and each character other than a
		/// letter, digit or underscore becomes "_": " Run Away! " gives "Run_Away_". A name of only
		/// whitespace passes the empty check and comes back as an empty string.
		/// </summary>
		public static string CleanName(string name) {
			return NoUnknown(System.String.IsNullOrEmpty(name) ? "_" : Regex.Replace(name.Trim(), "[^a-zA-Z0-9_]", "_"));
		}

		
		/// <summary>
		/// Works like CleanName but keeps "/" as a path separator. Slashes and whitespace are
		/// trimmed from both ends and "//" collapses before the replacement, so "/AI//Guard Tree/"
		/// becomes "AI/Guard_Tree".
		/// </summary>
		public static string CleanPathName(string name) {
			return NoUnknown(System.String.IsNullOrEmpty(name) ? "_" : Regex.Replace(name.Trim(new char[] {
					'/',
					' ',
					'\t',
					'\n',
					'\r'
				}).Replace("//", "/"), "[^a-zA-Z0-9/_]", "_"));
		}

		
		public System.String UniqueTreeName {
			get {
				return this.GetUniqueTreeName(kTreeNamePrefix);
			}
		}

		
		/// <summary>
		/// Appends 1, 2, 3 and so on to the prefix until no tree has that name, so the bare prefix
		/// is never returned. With "NewTree1" taken and "NewTree2" free, the result is "NewTree2".
		/// Each candidate scans every tree.
		/// </summary>
		public System.String GetUniqueTreeName(System.String prefix) {
			System.Int32 id = 1;
			while (this.m_Trees.Any(delegate(Behave.NewAssets.Tree tree) {
						return tree.Name == prefix + id;
					})) {
				id += 1;
			}
			return prefix + id;
		}

		
		public System.String UniqueAgentBlueprintName {
			get {
				return this.GetUniqueAgentBlueprintName(kAgentBlueprintNamePrefix);
			}
		}

		
		/// <summary>
		/// Same numbering scheme as GetUniqueTreeName, checked against the blueprint names.
		/// </summary>
		public System.String GetUniqueAgentBlueprintName(System.String prefix) {
			System.Int32 id = 1;
			while (this.m_AgentBlueprints.Any(delegate(Behave.NewAssets.AgentBlueprint agentBlueprint) {
						return agentBlueprint.Name == prefix + id;
					})) {
				id += 1;
			}
			return prefix + id;
		}

		
		/// <summary>
		/// Returns the live combined list. Anything added to it directly bypasses the mandatory
		/// lists and disappears at the next UpdateCombinedLists.
		/// </summary>
		public ICollection<System.String> Contexts {
			get {
				return this.m_AllContexts;
			}
		}

		
		/// <summary>
		/// Computed from the context cache each time it is enumerated and not sorted here, unlike
		/// the stored m_AdditionalContexts.
		/// </summary>
		public IEnumerable<System.String> AdditionalContexts {
			get {
				return this.m_ContextsReferences.Strings.Where(delegate(System.String name) {
						return !(this.m_MandatoryContexts.Contains(name));
					});
			}
		}

		
		/// <summary>
		/// Live list: changes made through it skip the CleanName and UpdateCombinedLists steps that
		/// AddContext and RemoveContext apply.
		/// </summary>
		public ICollection<System.String> MandatoryContexts {
			get {
				return this.m_MandatoryContexts;
			}
		}

		
		public ICollection<System.String> Actions {
			get {
				return this.m_AllActions;
			}
		}

		
		/// <summary>
		/// Computed from the action cache each time it is enumerated and not sorted, unlike
		/// m_AdditionalActions.
		/// </summary>
		public IEnumerable<System.String> AdditionalActions {
			get {
				return this.m_ActionsReferences.Strings.Where(delegate(System.String name) {
						return !(this.m_MandatoryActions.Contains(name));
					});
			}
		}

		
		/// <summary>
		/// Live list: direct edits skip the cleaning and the combined-list refresh that AddAction
		/// and RemoveAction perform.
		/// </summary>
		public ICollection<System.String> MandatoryActions {
			get {
				return this.m_MandatoryActions;
			}
		}

		
		public ICollection<System.String> StringParameters {
			get {
				return this.m_StringParametersReferences.Strings;
			}
		}

		
		public ICollection<System.String> Priorities {
			get {
				return this.m_PrioritiesReferences.Strings;
			}
		}

		
		public Behave.NewAssets.DebuggerSettings DebuggerSettings {
			get {
				return this.m_DebuggerSettings;
			}
		}

		
		/// <summary>
		/// Dirty when the library's own flag is set or when any tree, any blueprint or the debugger
		/// settings is dirty. Setting false clears all of them, while setting true marks only the
		/// library itself.
		/// </summary>
		public override System.Boolean IsDirty {
			get {
				if (this.m_IsDirty) {
					return true;
				}
				if (this.DebuggerSettings.IsDirty) {
					return true;
				}
				foreach (Behave.NewAssets.Tree tree in this.Trees) {
					if (tree.IsDirty) {
						return true;
					}
				}
				foreach (Behave.NewAssets.AgentBlueprint agentBlueprint in this.AgentBlueprints) {
					if (agentBlueprint.IsDirty) {
						return true;
					}
				}
				return false;
			}
			set {
				if (!(value)) {
					this.DebuggerSettings.IsDirty = false;
					foreach (Behave.NewAssets.Tree tree in this.Trees) {
						tree.IsDirty = false;
					}
					foreach (Behave.NewAssets.AgentBlueprint agentBlueprint in this.AgentBlueprints) {
						agentBlueprint.IsDirty = false;
					}
				}
				this.m_IsDirty = value;
			}
		}

		
		/// <summary>
		/// The current selection is the top of the history, or null when the history is empty.
		/// Before moving away, the caches are refreshed from the tree being left, so edits made in
		/// it appear in the name lists. Each change pushes the new value, null included, and marks
		/// the library dirty.
		/// </summary>
		public Behave.NewAssets.Tree SelectedTree {
			get {
				return this.m_SelectedTreeHistory.Count < 1 ? null : this.m_SelectedTreeHistory[this.m_SelectedTreeHistory.Count - 1];
			}
			set {
				if (this.SelectedTree == value) {
					return;
				}
				if (this.SelectedTree != null) {
					this.UpdateStrings(this.SelectedTree);
				}
				this.m_SelectedTreeHistory.Add(value);
				this.IsDirty = true;
			}
		}

		
		/// <summary>
		/// True when SelectPreviousTree has an earlier selection to return to.
		/// </summary>
		public System.Boolean TreeSelectionHistory {
			get {
				return this.m_SelectedTreeHistory.Count > 1;
			}
		}

		
		public Behave.NewAssets.AgentBlueprint SelectedAgentBlueprint {
			get {
				return this.m_SelectedAgentBlueprint;
			}
			set {
				if (this.m_SelectedAgentBlueprint == value) {
					return;
				}
				this.m_SelectedAgentBlueprint = value;
				this.IsDirty = true;
			}
		}

		
		public System.String SelectedMandatoryContext {
			get {
				return this.m_SelectedMandatoryContext;
			}
			set {
				if (this.m_SelectedMandatoryContext == value) {
					return;
				}
				this.m_SelectedMandatoryContext = value;
				this.IsDirty = true;
			}
		}

		
		public System.String SelectedMandatoryAction {
			get {
				return this.m_SelectedMandatoryAction;
			}
			set {
				if (this.m_SelectedMandatoryAction == value) {
					return;
				}
				this.m_SelectedMandatoryAction = value;
				this.IsDirty = true;
			}
		}

		
		/// <summary>
		/// A tree that is already present is returned without marking the library dirty. The
		/// argument is returned in every case.
		/// </summary>
		public Behave.NewAssets.Tree Add(Behave.NewAssets.Tree tree) {
			if (this.m_Trees.Contains(tree)) {
				return tree;
			}
			this.m_Trees.Add(tree);
			this.IsDirty = true;
			return tree;
		}

		
		/// <summary>
		/// Besides dropping the tree, it deletes every Reference in the remaining trees that
		/// targets it, removes it from each blueprint and erases all its entries from the selection
		/// history, so SelectedTree can fall back to an earlier tree or to null. A tree not in the
		/// library returns false and nothing changes.
		/// </summary>
		public System.Boolean Remove(Behave.NewAssets.Tree tree) {
			if (!(this.m_Trees.Contains(tree))) {
				return false;
			}
			this.m_Trees.Remove(tree);
			foreach (Behave.NewAssets.Tree otherTree in this.m_Trees) {
				System.Int32 i = 0;
				// The index advances only when the component is kept, so after a deletion the same
				// position is checked again.
				while (i < otherTree.Components.Count) {
					Behave.NewAssets.Reference reference = otherTree.Components[i] as Behave.NewAssets.Reference;
					if (reference != null && (reference.Target == tree)) {
						Behave.NewAssets.Component.Delete(reference);
					} else {
						i++;
					}
				}
			}
			foreach (Behave.NewAssets.AgentBlueprint agentBlueprint in this.m_AgentBlueprints) {
				agentBlueprint.Remove(tree);
			}
			this.m_SelectedTreeHistory.RemoveAll(delegate(Behave.NewAssets.Tree t) {
				return t == tree;
			});
			this.IsDirty = true;
			return true;
		}

		
		public Behave.NewAssets.AgentBlueprint Add(Behave.NewAssets.AgentBlueprint agent) {
			if (this.m_AgentBlueprints.Contains(agent)) {
				return agent;
			}
			this.m_AgentBlueprints.Add(agent);
			this.IsDirty = true;
			return agent;
		}

		
		/// <summary>
		/// Returns false for a blueprint not in the library, and clears the selection when the
		/// removed blueprint was the selected one.
		/// </summary>
		public System.Boolean Remove(Behave.NewAssets.AgentBlueprint agent) {
			if (!(this.m_AgentBlueprints.Contains(agent))) {
				return false;
			}
			this.m_AgentBlueprints.Remove(agent);
			if (this.m_SelectedAgentBlueprint == agent) {
				this.m_SelectedAgentBlueprint = null;
			}
			this.IsDirty = true;
			return true;
		}

		
		/// <summary>
		/// Stores and returns the cleaned form, so "move to" is stored as "move_to" and callers
		/// should keep the returned name. A name already present returns without marking the
		/// library dirty.
		/// </summary>
		public System.String AddAction(System.String mandatoryAction) {
			mandatoryAction = Behave.NewAssets.Library.CleanName(mandatoryAction);
			if (this.m_MandatoryActions.Contains(mandatoryAction)) {
				return mandatoryAction;
			}
			this.m_MandatoryActions.Add(mandatoryAction);
			this.UpdateCombinedLists();
			this.IsDirty = true;
			return mandatoryAction;
		}

		
		/// <summary>
		/// Compares against the stored string without cleaning, so callers must pass the cleaned
		/// name that AddAction returned.
		/// </summary>
		public System.Boolean RemoveAction(System.String mandatoryAction) {
			if (!(this.m_MandatoryActions.Contains(mandatoryAction))) {
				return false;
			}
			this.m_MandatoryActions.Remove(mandatoryAction);
			this.UpdateCombinedLists();
			if (this.m_SelectedMandatoryAction == mandatoryAction) {
				this.m_SelectedMandatoryAction = null;
			}
			this.IsDirty = true;
			return true;
		}

		
		/// <summary>
		/// Null or empty input stays empty and is not added, whereas CleanName alone would turn it
		/// into "_".
		/// </summary>
		public System.String AddContext(System.String mandatoryContext) {
			mandatoryContext = System.String.IsNullOrEmpty(mandatoryContext) ? System.String.Empty : Behave.NewAssets.Library.CleanName(mandatoryContext);
			if (System.String.IsNullOrEmpty(mandatoryContext) || this.m_MandatoryContexts.Contains(mandatoryContext)) {
				return mandatoryContext;
			}
			this.m_MandatoryContexts.Add(mandatoryContext);
			this.UpdateCombinedLists();
			this.IsDirty = true;
			return mandatoryContext;
		}

		
		public System.Boolean RemoveContext(System.String mandatoryContext) {
			if (!(this.m_MandatoryContexts.Contains(mandatoryContext))) {
				return false;
			}
			this.m_MandatoryContexts.Remove(mandatoryContext);
			this.UpdateCombinedLists();
			if (this.m_SelectedMandatoryContext == mandatoryContext) {
				this.m_SelectedMandatoryContext = null;
			}
			this.IsDirty = true;
			return true;
		}

		
		/// <summary>
		/// Merges another library by copying its trees and blueprints into this one. A copied name
		/// that clashes gets a numeric suffix, for example "Patrol" becomes "Patrol1" when that
		/// name is free. References in this library's trees that target a tree of the other library
		/// are pointed at its copy, and copied blueprints swap their supported trees for the
		/// copies. Mandatory names go through AddAction and AddContext, so they are cleaned and
		/// deduplicated. The result is always true.
		/// </summary>
		public System.Boolean Add(Behave.NewAssets.Library other) {
			Dictionary<Behave.NewAssets.Tree, Behave.NewAssets.Tree> treeMapping = new Dictionary<Behave.NewAssets.Tree, Behave.NewAssets.Tree>();
			foreach (Behave.NewAssets.Tree otherTree in other.Trees) {
				treeMapping[otherTree] = new Behave.NewAssets.Tree((this.m_Trees.Any(delegate(Behave.NewAssets.Tree t) {
								return t.Name == otherTree.Name;
							})) ? this.GetUniqueTreeName(otherTree.Name) : otherTree.Name, otherTree, this);
			}
			foreach (Behave.NewAssets.Tree tree in this.Trees) {
				foreach (Behave.NewAssets.Component component in tree.Components) {
					Behave.NewAssets.Reference reference = component as Behave.NewAssets.Reference;
					if (reference == null) {
						continue;
					}
					if (treeMapping.ContainsKey(reference.Target)) {
						reference.Target = treeMapping[reference.Target];
					} else {
						continue;
					}
				}
			}
			foreach (Behave.NewAssets.AgentBlueprint blueprint in other.AgentBlueprints) {
				Behave.NewAssets.AgentBlueprint agentBlueprint = new Behave.NewAssets.AgentBlueprint(this.m_AgentBlueprints.Any(delegate(Behave.NewAssets.AgentBlueprint a) {
								return a.Name == blueprint.Name;
							}) ? this.GetUniqueAgentBlueprintName(blueprint.Name) : blueprint.Name, blueprint, this);
				// The index is not advanced after a replacement, so the same position is checked
				// again.
				System.Int32 i = 0;
				while (i < agentBlueprint.SupportedTrees.Count) {
					if (treeMapping.ContainsKey(agentBlueprint.SupportedTrees[i])) {
						agentBlueprint.Add(treeMapping[agentBlueprint.SupportedTrees[i]]);
						agentBlueprint.Remove(agentBlueprint.SupportedTrees[i]);
					} else {
						i++;
					}
				}
			}
			foreach (System.String mandatoryAction in other.MandatoryActions) {
				this.AddAction(mandatoryAction);
			}
			foreach (System.String mandatoryContext in other.MandatoryContexts) {
				this.AddContext(mandatoryContext);
			}
			return true;
		}

		
		/// <summary>
		/// Copies the given trees under their own names into a new library, then points each
		/// Reference in the copies at the copied target. A reference to a tree outside the given
		/// set throws ArgumentException naming that tree, so the set must include every tree it
		/// references. Each item must be a Tree, or the foreach cast throws.
		/// </summary>
		public Behave.NewAssets.Library Export(IEnumerable trees) {
			Dictionary<Behave.NewAssets.Tree, Behave.NewAssets.Tree> treeMapping = new Dictionary<Behave.NewAssets.Tree, Behave.NewAssets.Tree>();
			Behave.NewAssets.Library library = new Behave.NewAssets.Library();
			foreach (Behave.NewAssets.Tree tree in trees) {
				treeMapping[tree] = new Behave.NewAssets.Tree(tree.Name, tree, library);
			}
			foreach (Behave.NewAssets.Tree exportedTree in library.Trees) {
				foreach (Behave.NewAssets.Component component in exportedTree.Components) {
					Behave.NewAssets.Reference reference = component as Behave.NewAssets.Reference;
					if (reference == null) {
						continue;
					}
					if (!(treeMapping.ContainsKey(reference.Target))) {
						throw new System.ArgumentException("Referenced tree missing from export: " + reference.Target.Name);
					}
					reference.Target = treeMapping[reference.Target];
				}
			}
			return library;
		}

		
		/// <summary>
		/// Pops the current selection unless it is the only one left, then returns the new current
		/// tree. With one entry the selection stays, and with none it returns null.
		/// </summary>
		public Behave.NewAssets.Tree SelectPreviousTree() {
			if (this.m_SelectedTreeHistory.Count > 1) {
				this.m_SelectedTreeHistory.RemoveAt(this.m_SelectedTreeHistory.Count - 1);
			}
			return this.SelectedTree;
		}

		
		/// <summary>
		/// Index in m_Trees, or -1 when the tree is absent; it shifts whenever an earlier tree is
		/// removed.
		/// </summary>
		public System.Int32 TreeID(Behave.NewAssets.Tree tree) {
			return this.m_Trees.IndexOf(tree);
		}
	}
}
