/*
 * Checks the behaviour-tree library editing model: how trees, components, connections, agent
 * blueprints and the string lists stay consistent as they are edited, merged, exported, saved and
 * converted. Components are built directly against a Tree and linked with Connection, whose
 * construction alone registers the link; NewAction wraps this for actions. RoundTrip writes a
 * library with Serializer into memory and reads it back, so the save-load test compares a fully
 * rebuilt object graph with the one it was built from. The last test builds a graph in the older
 * Behave.Assets format and checks what the Library constructor converts it into.
 */
using System;
using System.IO;
using System.Linq;
using Behave.Debugger;
using Behave.NewAssets;
using Xunit;
using Action = Behave.NewAssets.Action;
using Tree = Behave.NewAssets.Tree;

public class LibraryTests
{
    static Action NewAction(Tree tree, string name, OutputComponent parent = null)
    {
        var action = new Action(tree) { Name = name };
        // The connection object is not kept, because constructing it is what links parent and
        // action; false marks an ordinary child link, while the interrupter's control link uses
        // true.
        if (parent != null) new Connection(parent, action, false);
        return action;
    }

    static Library RoundTrip(Library library)
    {
        using (var stream = new MemoryStream())
        {
            new Serializer().Serialize(stream, library);
            // Rewinds to the start; without this the reader would begin at the end of what was
            // just written.
            stream.Position = 0;
            return (Library)new Serializer().Deserialize(stream, null, typeof(Library));
        }
    }

    [Fact]
    public void EditingALibraryKeepsTreesBlueprintsAndNamesInStep()
    {
        var library = new Library();
        var walk = new Tree(library.UniqueTreeName, library);
        var run = new Tree(library.UniqueTreeName, library);
        // Each read of UniqueTreeName gives the next free name: NewTree1, then NewTree2.
        Assert.Equal(new[] { "NewTree1", "NewTree2" }, library.Trees.Select(t => t.Name));
        var reference = new Reference(run) { Target = walk };
        var root = new Sequence(run);
        new Connection(root, reference, false);
        NewAction(run, "Jump", root).Context = "Legs";
        var blueprint = library.Add(new AgentBlueprint(library.UniqueAgentBlueprintName));
        blueprint.Add(walk);
        // Selecting walk, run, then walk leaves a history that Remove later uses to fall back to
        // run.
        library.SelectedTree = walk;
        library.SelectedTree = run;
        library.SelectedTree = walk;

        // Names are trimmed and the hyphen becomes an underscore: " my-action " gives "my_action".
        Assert.Equal("my_action", library.AddAction(" my-action "));
        // "Unknown" comes back as "Unknown1"; an empty name comes back empty and is not listed
        // afterwards.
        Assert.Equal("Unknown1", library.AddContext("Unknown"));
        Assert.Equal(string.Empty, library.AddContext(""));
        library.UpdateStrings();
        // UpdateStrings combines the names used in trees, here Jump and Legs, with the ones added
        // directly.
        Assert.Equal(new[] { "Jump", "my_action" }, library.Actions);
        Assert.Equal(new[] { "Legs", "Unknown1" }, library.Contexts);

        library.IsDirty = false;
        Assert.False(library.IsDirty);
        // Removing walk also strips run's reference to it, the root's link to that reference and
        // walk's entry in the blueprint, and it marks the library dirty.
        Assert.True(library.Remove(walk));
        Assert.True(library.IsDirty);
        Assert.DoesNotContain(reference, run.Components);
        Assert.DoesNotContain(root.Output, c => c.To == reference);
        Assert.Empty(blueprint.SupportedTrees);
        Assert.Equal(run, library.SelectedTree);
        // The history must be empty afterwards, and a second Remove of the same tree returns
        // false.
        Assert.False(library.TreeSelectionHistory);
        Assert.False(library.Remove(walk));
        Assert.True(library.Remove(blueprint));
        Assert.Empty(library.AgentBlueprints);
    }

    [Fact]
    public void SelectionHistoryStepsBackAndRefreshesTheTreeLeft()
    {
        var library = new Library();
        var first = new Tree("First", library);
        var second = new Tree("Second", library);
        library.SelectedTree = first;
        NewAction(first, "Edited");
        library.SelectedTree = second;
        Assert.Contains("Edited", library.Actions);
        Assert.True(library.TreeSelectionHistory);
        // Stepping back returns first, and a second step still returns first.
        Assert.Equal(first, library.SelectPreviousTree());
        Assert.Equal(first, library.SelectPreviousTree());
        // A suffix is added even when the base name is free: "NewTree" gives NewTree1 and "First"
        // gives First1.
        Assert.Equal("NewTree1", library.GetUniqueTreeName("NewTree"));
        Assert.Equal("First1", library.GetUniqueTreeName("First"));
    }

    [Fact]
    public void DirtyFlagsFollowChangesAndClearThroughTheLibrary()
    {
        var library = new Library();
        var tree = new Tree("T", library);
        var action = NewAction(tree, "A");
        library.IsDirty = false;
        // Setting a name to its current value marks nothing dirty.
        action.Name = "A";
        Assert.False(library.IsDirty);
        action.FloatParameter = 2f;
        // A real change marks both the tree and its library.
        Assert.True(tree.IsDirty && library.IsDirty);
        library.IsDirty = false;
        action.Position = new Point { m_X = 3 };
        Assert.True(library.IsDirty);
        library.IsDirty = false;
        // Changing the debugger settings also marks the library.
        library.DebuggerSettings.DefaultFrequency = 5;
        Assert.True(library.IsDirty);
    }

    [Fact]
    public void AddingALibraryRenamesClashesAndRetargetsReferences()
    {
        var library = new Library();
        new Tree("A", library);
        library.AddAction("Shared");
        var other = new Library();
        var otherA = new Tree("A", other);
        var otherB = new Tree("B", other);
        NewAction(otherA, "Inner").Context = "Ctx";
        new Reference(otherB) { Target = otherA };
        var blueprint = other.Add(new AgentBlueprint("Agent"));
        blueprint.Add(otherA);
        other.AddAction("Shared");
        other.AddContext("Extra");

        // Merges other into library; the trees are copied, so otherA still has its own component
        // afterwards.
        Assert.True(library.Add(other));

        // The clashing A is renamed A1, while B has no clash and keeps its name.
        Assert.Equal(new[] { "A", "A1", "B" }, library.Trees.Select(t => t.Name));
        var copyA = library.Trees[1];
        var copyB = library.Trees[2];
        // The copied reference points to the copy of A, and the blueprint's support also moves to
        // that copy.
        Assert.Equal(copyA, copyB.Components.OfType<Reference>().Single().Target);
        Assert.Equal("Inner", copyA.Components.OfType<Action>().Single().Name);
        Assert.Equal(copyA, copyA.Components.Single().Tree);
        Assert.Equal(new[] { copyA }, library.AgentBlueprints.Single().SupportedTrees);
        // Shared was mandatory in both libraries but appears only once.
        Assert.Equal(new[] { "Shared" }, library.MandatoryActions);
        Assert.Equal(new[] { "Extra" }, library.MandatoryContexts);
        Assert.Single(otherA.Components);
    }

    [Fact]
    public void ExportCopiesTreesAndRefusesReferencesOutsideTheSet()
    {
        var library = new Library();
        var a = new Tree("A", library);
        var b = new Tree("B", library);
        new Reference(b) { Target = a };

        // Exporting B alone fails because B references A, which is outside the chosen set.
        Assert.Throws<ArgumentException>(() => library.Export(new[] { b }));
        var exported = library.Export(new[] { a, b });
        // The copies reference each other and belong to the new library.
        Assert.Equal(exported.Trees[0], exported.Trees[1].Components.OfType<Reference>().Single().Target);
        Assert.Equal(exported, exported.Trees[0].m_Library);
    }

    [Fact]
    public void DeletingAComponentUnlinksItAndLeavesItsChildrenUnattached()
    {
        var library = new Library();
        var tree = new Tree("T", library);
        var root = new Sequence(tree);
        tree.BaseConnection = new Connection(null, root, false);
        var interrupter = new Interrupter(tree);
        new Connection(root, interrupter, false);
        var control = NewAction(tree, "Control");
        new Connection(interrupter, control, true);
        var child = NewAction(tree, "Child", interrupter);

        // Deleting the interrupter drops the root's link to it, and its control and child actions
        // are left with no input.
        Component.Delete(interrupter);
        Assert.Empty(root.Output);
        Assert.Null(control.Input);
        Assert.Null(child.Input);
        Assert.DoesNotContain(interrupter, tree.Components);
        // Deleting the component that the base connection leads to also clears the base
        // connection.
        Component.Delete(root);
        Assert.Null(tree.BaseConnection);
    }

    [Fact]
    public void PrioritySelectorKeepsOneNamePerOutput()
    {
        var library = new Library();
        var tree = new Tree("T", library);
        var selector = new PrioritySelector(tree);
        var first = NewAction(tree, "First", selector);
        var second = NewAction(tree, "Second", selector);
        // Names are indexed by output position: First is at 0 and Second at 1.
        selector.OutputNames[0] = "Flee";
        selector.OutputNames[1] = "Fight";
        // Moving Second's link back carries the names along with it, giving Fight, Flee.
        selector.MoveBack(second.Input);
        Assert.Equal(new[] { "Fight", "Flee" }, selector.OutputNames);
        // Removing an output also removes its name, and UpdateStrings then lists the remaining
        // names as priorities.
        selector.RemoveOutput(second.Input);
        Assert.Equal(new[] { "Flee" }, selector.OutputNames);
        library.UpdateStrings();
        Assert.Equal(new[] { "Flee" }, library.Priorities);
    }

    [Fact]
    public void ALibrarySurvivesSavingAndLoading()
    {
        var library = new Library();
        var sub = new Tree("Sub", library);
        var parameter = new Parameter("Speed", NewAction(sub, "Move"));
        var tree = new Tree("Main", library);
        tree.m_Frequency = 0.5f;
        var root = new Sequence(tree);
        tree.BaseConnection = new Connection(null, root, false);
        var action = NewAction(tree, "Attack", root);
        action.StringParameter = "Sword";
        action.FloatParameter = 1.5f;
        action.Context = "Arms";
        new Parameter("Target", action);
        var selector = new Selector(tree);
        // The selector's link is disabled; it is the second of root's four outputs, so Enabled
        // reads true, false, true, true after loading.
        new Connection(root, selector, false).Enabled = false;
        var decorator = new Decorator(tree) { Name = "Gate" };
        new Connection(selector, decorator, false);
        NewAction(tree, "Gated", decorator);
        var priority = new PrioritySelector(tree);
        new Connection(root, priority, false);
        NewAction(tree, "Low", priority);
        priority.OutputNames[0] = "Idle";
        var parallel = new Parallel(tree) { ComponentCompletion = ComponentCompletionType.One, ChildCompletion = ChildCompletionType.Failure };
        new Connection(root, parallel, false);
        var interrupter = new Interrupter(tree);
        new Connection(parallel, interrupter, false);
        // true makes this the interrupter's control link, which is read back through Control after
        // loading.
        new Connection(interrupter, NewAction(tree, "Check"), true);
        var repeater = new Repeater(tree);
        new Connection(parallel, repeater, false);
        var reference = new Reference(tree) { Target = sub };
        new Connection(repeater, reference, false);
        // A value for sub's Speed parameter; after loading it must resolve to the loaded sub's
        // parameter, not to the original one.
        reference.m_ParameterValues.Add(new ParameterValue { m_Parameter = parameter, m_FloatValue = 4f });
        library.Add(new AgentBlueprint("Knight") { BaseClass = "Base" }).Add(tree);
        library.AddAction("Mandatory");
        library.AddContext("Always");

        var loaded = RoundTrip(library);

        Assert.Equal(new[] { "Sub", "Main" }, loaded.Trees.Select(t => t.Name));
        var main = loaded.Trees[1];
        Assert.Equal(loaded, main.m_Library);
        Assert.Equal(0.5f, main.m_Frequency);
        // Component types must come back in the same order.
        Assert.Equal(tree.Components.Select(c => c.GetType()), main.Components.Select(c => c.GetType()));
        Assert.All(main.Components, c => Assert.Equal(main, c.Tree));
        var loadedRoot = (Sequence)main.BaseConnection.To;
        Assert.All(loadedRoot.Output, c => Assert.Equal(loadedRoot, c.From));
        Assert.Equal(new[] { true, false, true, true }, loadedRoot.Output.Select(c => c.Enabled));
        var loadedAction = (Action)loadedRoot.Output[0].To;
        Assert.Equal(("Attack", "Sword", 1.5f, "Arms"), (loadedAction.Name, loadedAction.StringParameter, loadedAction.FloatParameter, loadedAction.Context));
        Assert.Equal(loadedAction, loadedAction.Parameters.Single().Component);
        // The parameter added to Attack comes back attached to it, with the type Context.
        Assert.Equal(ParameterType.Context, loadedAction.Parameters.Single().Type);
        Assert.Equal("Gate", main.Components.OfType<Decorator>().Single().Name);
        Assert.Equal(new[] { "Idle" }, main.Components.OfType<PrioritySelector>().Single().OutputNames);
        var loadedParallel = main.Components.OfType<Parallel>().Single();
        Assert.Equal((ComponentCompletionType.One, ChildCompletionType.Failure), (loadedParallel.ComponentCompletion, loadedParallel.ChildCompletion));
        Assert.Equal("Check", ((Action)main.Components.OfType<Interrupter>().Single().Control.To).Name);
        var loadedReference = main.Components.OfType<Reference>().Single();
        Assert.Equal(loaded.Trees[0], loadedReference.Target);
        Assert.Equal(loaded.Trees[0].Parameters.Single(), loadedReference.m_ParameterValues.Single().m_Parameter);
        Assert.Equal(4f, loadedReference.m_ParameterValues.Single().m_FloatValue);
        Assert.Equal(("Knight", "Base"), (loaded.AgentBlueprints.Single().Name, loaded.AgentBlueprints.Single().BaseClass));
        Assert.Equal(main, loaded.AgentBlueprints.Single().SupportedTrees.Single());
        Assert.Equal(new[] { "Mandatory" }, loaded.MandatoryActions);
        Assert.Equal(new[] { "Always" }, loaded.MandatoryContexts);
        Assert.Contains("Attack", loaded.Actions);
        // The originals still point at their own library and tree, so saving has not rewired them.
        Assert.Equal(library, tree.m_Library);
        Assert.Equal(tree, action.Tree);
    }

    [Fact]
    public void AnOlderFormatLibraryIsConverted()
    {
        var walk = new Behave.Assets.Tree { Name = "Walk" };
        var idle = new Behave.Assets.Tree { Name = "Idle" };
        var parallel = new Behave.Assets.Parallel { ComponentCompletion = ComponentCompletionType.One };
        var decorator = new Behave.Assets.Decorator { Name = "Tired", StringParameter = "legs", FloatParameter = 2f };
        var interrupter = new Behave.Assets.Interrupter { Control = new Behave.Assets.Connection { To = new Behave.Assets.Decorator { Name = "Check" } } };
        parallel.Output.Add(new Behave.Assets.Connection { To = decorator });
        parallel.Output.Add(new Behave.Assets.Connection { To = interrupter });
        walk.BaseConnection = new Behave.Assets.Connection { To = parallel };
        var old = new Behave.Assets.Library();
        old.Collections.Add(new Behave.Assets.Collection { Name = "AI", Trees = { walk, idle } });
        old.AgentBlueprints.Add(new Behave.Assets.AgentBlueprint { Name = "Knight", BaseClass = "Agent", SupportedTrees = { idle } });

        var library = new Library(old);

        // Each tree name gains its collection's name as a prefix.
        Assert.Equal(new[] { "AI/Walk", "AI/Idle" }, library.Trees.Select(t => t.Name));
        var tree = library.Trees[0];
        var converted = (Parallel)tree.BaseConnection.To;
        Assert.Equal(ComponentCompletionType.One, converted.ComponentCompletion);
        var convertedDecorator = (Decorator)converted.Output[0].To;
        Assert.Equal(("Tired", "legs", 2f), (convertedDecorator.Name, convertedDecorator.StringParameter, convertedDecorator.FloatParameter));
        Assert.Equal("Check", ((Decorator)((Interrupter)converted.Output[1].To).Control.To).Name);
        // Four components: the parallel, the Tired decorator, the interrupter and the Check
        // decorator that serves as its control.
        Assert.Equal(4, tree.Components.Count);
        Assert.Equal(("Knight", "Agent"), (library.AgentBlueprints.Single().Name, library.AgentBlueprints.Single().BaseClass));
        // The blueprint's support carries over to the converted Idle tree.
        Assert.Equal(library.Trees[1], library.AgentBlueprints.Single().SupportedTrees.Single());
    }
}
