/*
 * Converts the behaviour-tree asset graph and the debugger message set to and from the protobuf
 * wire format by implementing a protobuf-net TypeModel directly. GetKeyImpl maps each CLR type to
 * an integer key, and Serialize and Deserialize switch on that key to a per-type Write or Read
 * overload that emits or consumes numbered fields. Every node-hierarchy type resolves to the Node
 * key, so a component is written as nested sub-messages that descend level by level (Node,
 * Component, OutputComponent, DecoratorComponent) through field numbers 101 and up before the
 * concrete type's own fields. Links between objects go through BclHelpers net-object calls with
 * reference tracking, so trees, libraries, components and connections that point at each other are
 * written once and come back as shared instances. Each Read accepts an existing instance to merge
 * into, creates one lazily on the first field, and registers it with the reader before reading
 * further fields.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
using ProtoBuf.Meta;
using Behave.NewAssets;
using Action = Behave.NewAssets.Action;

namespace Behave.Debugger {
	/// <summary>
	/// TypeModel whose key lookup and dispatch are driven by the knownTypes table. The Write and
	/// Read overloads are picked by the static type of their first argument, so the casts in
	/// Serialize and Deserialize decide which level of a hierarchy a call starts at.
	/// </summary>
	internal sealed class Serializer : ProtoBuf.Meta.TypeModel {
		/// <summary>
		/// AsReference makes WriteNetObject emit an object's body only the first time that object
		/// is met in the stream and a reference id after that, which lets cyclic links such as tree
		/// to library to tree round-trip as the same instances. UseConstructor has new instances
		/// built through their constructor on read, so members left out of the stream keep their
		/// constructed values.
		/// </summary>
		private const BclHelpers.NetObjectOptions ReferenceOptions = BclHelpers.NetObjectOptions.AsReference | BclHelpers.NetObjectOptions.UseConstructor;

		/// <summary>
		/// Keys index the Serialize and Deserialize switches. All thirteen node-hierarchy types
		/// share key 12, the Node entry, so any node is written from the outermost Node level down
		/// and Read(Node) rebuilds the concrete subtype from nested sub-messages; for example
		/// typeof(Sequence) gives 12, then Write(Node) writes field 101, Write(Component) writes
		/// 101, Write(OutputComponent) writes 103 and Write(Sequence) writes the innermost block.
		/// The capacity 44 equals the number of entries.
		/// </summary>
		private static readonly Dictionary<Type, int> knownTypes = new Dictionary<Type, int>(44) {
			{typeof(Behave.NewAssets.Action), 12},
			{typeof(Behave.NewAssets.Component), 12},
			{typeof(Behave.NewAssets.OutputComponent), 12},
			{typeof(Behave.NewAssets.DecoratorComponent), 12},
			{typeof(Behave.NewAssets.Repeater), 12},
			{typeof(Behave.NewAssets.Interrupter), 12},
			{typeof(Behave.NewAssets.Decorator), 12},
			{typeof(Behave.NewAssets.Parallel), 12},
			{typeof(Behave.NewAssets.Sequence), 12},
			{typeof(Behave.NewAssets.Selector), 12},
			{typeof(Behave.NewAssets.PrioritySelector), 12},
			{typeof(Behave.NewAssets.Reference), 12},
			{typeof(Behave.NewAssets.Node), 12},
			{typeof(Behave.NewAssets.AddAgent), 13},
			{typeof(Behave.NewAssets.AddAgentTrees), 14},
			{typeof(Behave.NewAssets.AddBreakPoint), 15},
			{typeof(Behave.NewAssets.AddOverride), 16},
			{typeof(Behave.NewAssets.AddTree), 17},
			{typeof(Behave.NewAssets.AgentBlueprint), 18},
			{typeof(Behave.NewAssets.BroadcastAvailable), 19},
			{typeof(Behave.NewAssets.Connection), 20},
			{typeof(Behave.NewAssets.DebuggerSettings), 21},
			{typeof(Behave.NewAssets.InitialStateEnd), 22},
			{typeof(Behave.NewAssets.Library), 23},
			{typeof(Behave.NewAssets.MessageContainer), 24},
			{typeof(Behave.NewAssets.Parameter), 25},
			{typeof(Behave.NewAssets.ParameterValue), 26},
			{typeof(Behave.NewAssets.Point), 27},
			{typeof(Behave.NewAssets.RemoveAgent), 28},
			{typeof(Behave.NewAssets.RemoveBreakPoint), 29},
			{typeof(Behave.NewAssets.RemoveOverride), 30},
			{typeof(Behave.NewAssets.RemoveTree), 31},
			{typeof(Behave.NewAssets.ResetTree), 32},
			{typeof(Behave.NewAssets.SetTreePlugged), 33},
			{typeof(Behave.NewAssets.TickTree), 34},
			{typeof(Behave.NewAssets.Tree), 35},
			{typeof(Behave.NewAssets.UpdateBreakPoint), 36},
			{typeof(Behave.NewAssets.UpdateOverride), 37},
			{typeof(Behave.NewAssets.UpdateTree), 38},
			{typeof(Behave.NewAssets.VersionContainer), 39},
			{typeof(Behave.NewAssets.ComponentCompletionType), 40},
			{typeof(Behave.NewAssets.ChildCompletionType), 41},
			{typeof(Behave.NewAssets.MessageType), 42},
			{typeof(Behave.NewAssets.ParameterType), 43}
		};
	#pragma warning disable CS1591
		/// <summary>
		/// Innermost level of an Action, reached through field 103 of Write(Component). Subclasses
		/// are rejected because this scheme gives them no field number of their own. A null string
		/// or a zero float is left out, so on read that member keeps the value the instance already
		/// had or its constructor set.
		/// </summary>
		private static void Write(Action obj, ProtoWriter writer) {
			if(obj.GetType() != typeof(Action)) TypeModel.ThrowUnexpectedSubtype(typeof(Action), obj.GetType());
			string name = obj.m_Name;
			if(name != null) {
				ProtoWriter.WriteFieldHeader(1, WireType.String, writer);
				ProtoWriter.WriteString(name, writer);
			}
			string stringParameter = obj.m_StringParameter;
			if(stringParameter != null) {
				ProtoWriter.WriteFieldHeader(2, WireType.String, writer);
				ProtoWriter.WriteString(stringParameter, writer);
			}
			float floatParameter = obj.m_FloatParameter;
			// 0f is treated as absent; since -0f compares equal to 0f it is left out as well and
			// reads back as the constructed value.
			if(floatParameter != 0f) {
				ProtoWriter.WriteFieldHeader(3, WireType.Fixed32, writer);
				ProtoWriter.WriteSingle(floatParameter, writer);
			}
		}

		/// <summary>
		/// Reads fields until ReadFieldHeader returns 0 at the end of the enclosing sub-message. A
		/// supplied instance is updated in place; otherwise one is created on the first field, or
		/// after the loop when the block was empty, so an empty field-103 block still yields a
		/// fresh Action.
		/// </summary>
		private static Action Read(Action obj, ProtoReader reader) {
			int field;
			while((field = reader.ReadFieldHeader()) > 0) {
				if(obj == null) {
					obj = new Action();
					// NoteObject registers the new instance for reference tracking before any of
					// its fields are read, so a reference id met later in the stream resolves to
					// this object.
					ProtoReader.NoteObject(obj, reader);
				}
				if(field == 1) {
					string name = reader.ReadString();
					if(name != null) obj.m_Name = name;
				}
				else if(field == 2) {
					string stringParameter = reader.ReadString();
					if(stringParameter != null) obj.m_StringParameter = stringParameter;
				}
				else if(field == 3) {
					obj.m_FloatParameter = reader.ReadSingle();
				}
				else {
					// Unknown field numbers are skipped and lost here, unlike the debugger message
					// types, which keep them as extension data.
					reader.SkipField();
				}
			}
			if(obj == null) {
				obj = new Action();
				ProtoReader.NoteObject(obj, reader);
			}
			return obj;
		}

		/// <summary>
		/// Writes the subtype level first as a length-delimited sub-message (101 OutputComponent,
		/// 102 Reference, 103 Action) and only then the Component fields 1 to 7. The order matters:
		/// Read(Component) cannot create a bare Component, so the subtype field has to arrive
		/// before any base field. A type matching none of the branches that is not exactly
		/// Component throws.
		/// </summary>
		private static void Write(Behave.NewAssets.Component obj, ProtoWriter writer) {
			SubItemToken token;
			if(obj is OutputComponent) {
				ProtoWriter.WriteFieldHeader(101, WireType.String, writer);
				// The null argument means this nested block is not tracked as a separate object,
				// as it is another level of the same instance; StartSubItem and EndSubItem must
				// pair exactly so the length prefix covers just this block.
				token = ProtoWriter.StartSubItem(null, writer);
				Write((OutputComponent)obj, writer);
				ProtoWriter.EndSubItem(token, writer);
			}
			else if(obj is Reference) {
				ProtoWriter.WriteFieldHeader(102, WireType.String, writer);
				token = ProtoWriter.StartSubItem(null, writer);
				Write((Reference)obj, writer);
				ProtoWriter.EndSubItem(token, writer);
			}
			else if(obj is Action) {
				ProtoWriter.WriteFieldHeader(103, WireType.String, writer);
				token = ProtoWriter.StartSubItem(null, writer);
				Write((Action)obj, writer);
				ProtoWriter.EndSubItem(token, writer);
			}
			else if(obj.GetType() != typeof(Behave.NewAssets.Component)) {
				TypeModel.ThrowUnexpectedSubtype(typeof(Behave.NewAssets.Component), obj.GetType());
			}
			// The owning tree goes out as a tracked net object under key 35, so a tree shared by
			// many components is written in full once and by id afterwards.
			Tree tree = obj.m_Tree;
			if(tree != null) {
				ProtoWriter.WriteFieldHeader(1, WireType.String, writer);
				BclHelpers.WriteNetObject(tree, writer, 35, ReferenceOptions);
			}
			Connection input = obj.m_Input;
			if(input != null) {
				ProtoWriter.WriteFieldHeader(2, WireType.String, writer);
				BclHelpers.WriteNetObject(input, writer, 20, ReferenceOptions);
			}
			bool invert = obj.m_Invert;
			if(invert) {
				ProtoWriter.WriteFieldHeader(3, WireType.Variant, writer);
				ProtoWriter.WriteBoolean(invert, writer);
			}
			bool instant = obj.m_Instant;
			if(instant) {
				ProtoWriter.WriteFieldHeader(4, WireType.Variant, writer);
				ProtoWriter.WriteBoolean(instant, writer);
			}
			string context = obj.m_Context;
			if(context != null) {
				ProtoWriter.WriteFieldHeader(5, WireType.String, writer);
				ProtoWriter.WriteString(context, writer);
			}
			string comment = obj.m_Comment;
			if(comment != null) {
				ProtoWriter.WriteFieldHeader(6, WireType.String, writer);
				ProtoWriter.WriteString(comment, writer);
			}
			// Each parameter becomes its own field-7 entry in list order; a null list and an empty
			// list both write nothing, so either reads back as whatever list the instance already
			// had.
			List<Parameter> parameters = obj.m_Parameters;
			if(parameters != null) {
				foreach(Parameter parameter in parameters) {
					ProtoWriter.WriteFieldHeader(7, WireType.String, writer);
					BclHelpers.WriteNetObject(parameter, writer, 25, ReferenceOptions);
				}
			}
		}

		/// <summary>
		/// Fields 101 to 103 switch to, or create, the concrete subtype and hand a nested
		/// sub-message to its Read, after which obj is that subtype instance; base fields 1 to 7
		/// then fill Component members. A base field seen while obj is still null throws, as does
		/// an empty message with no instance supplied.
		/// </summary>
		private static Behave.NewAssets.Component Read(Behave.NewAssets.Component obj, ProtoReader reader) {
			int field;
			while((field = reader.ReadFieldHeader()) > 0) {
				SubItemToken token;
				if(field == 101) {
					if(obj != null && !(obj is OutputComponent)) {
						TypeModel.ThrowCannotCreateInstance(typeof(OutputComponent));
						obj = (Behave.NewAssets.Component)ProtoReader.Merge(reader, obj, null);
					}
					OutputComponent output = (OutputComponent)obj;
					token = ProtoReader.StartSubItem(reader);
					obj = Read(output, reader);
					ProtoReader.EndSubItem(token, reader);
					continue;
				}
				if(field == 102) {
					// When the caller supplied a Component of another type, a Reference is created
					// and registered, and Merge carries the supplied instance's state into it so
					// fields already read survive the change of type.
					if(obj != null && !(obj is Reference)) {
						Reference created = new Reference();
						ProtoReader.NoteObject(created, reader);
						obj = (Behave.NewAssets.Component)ProtoReader.Merge(reader, obj, created);
					}
					// When obj was null this cast yields null and Read(Reference) creates and
					// registers the instance itself.
					Reference reference = (Reference)obj;
					token = ProtoReader.StartSubItem(reader);
					obj = Read(reference, reader);
					ProtoReader.EndSubItem(token, reader);
					continue;
				}
				if(field == 103) {
					if(obj != null && !(obj is Action)) {
						Action created = new Action();
						ProtoReader.NoteObject(created, reader);
						obj = (Behave.NewAssets.Component)ProtoReader.Merge(reader, obj, created);
					}
					Action action = (Action)obj;
					token = ProtoReader.StartSubItem(reader);
					obj = Read(action, reader);
					ProtoReader.EndSubItem(token, reader);
					continue;
				}
				// Reached only for fields 1 to 7 and unknown numbers; by now a subtype field must
				// already have produced an instance.
				if(obj == null) TypeModel.ThrowCannotCreateInstance(typeof(Behave.NewAssets.Component));
				if(field == 1) {
					// The current Tree is passed in so ReadNetObject can read into it; a null
					// result leaves the member unchanged.
					Tree tree = (Tree)BclHelpers.ReadNetObject(obj.m_Tree, reader, 35, typeof(Tree), ReferenceOptions);
					if(tree != null) obj.m_Tree = tree;
				}
				else if(field == 2) {
					Connection input = (Connection)BclHelpers.ReadNetObject(obj.m_Input, reader, 20, typeof(Connection), ReferenceOptions);
					if(input != null) obj.m_Input = input;
				}
				else if(field == 3) {
					obj.m_Invert = reader.ReadBoolean();
				}
				else if(field == 4) {
					obj.m_Instant = reader.ReadBoolean();
				}
				else if(field == 5) {
					string context = reader.ReadString();
					if(context != null) obj.m_Context = context;
				}
				else if(field == 6) {
					string comment = reader.ReadString();
					if(comment != null) obj.m_Comment = comment;
				}
				else if(field == 7) {
					// Repeated field: consecutive field-7 entries are consumed in one do/while,
					// and TryReadFieldHeader stops at the first header with another number. Items
					// are appended to any existing list, so reading into a populated component
					// adds parameters rather than replacing them; a new list is stored only when
					// the member was null.
					List<Parameter> list = obj.m_Parameters;
					List<Parameter> original = list;
					if(list == null)
						list = new List<Parameter>();
					int fieldNumber = reader.FieldNumber;
					do
						list.Add((Parameter)BclHelpers.ReadNetObject(null, reader, 25, typeof(Parameter), ReferenceOptions));
					while(reader.TryReadFieldHeader(fieldNumber));
					// Comparing references tells whether the list was newly created and must be
					// assigned back.
					if(original != list) obj.m_Parameters = list;
				}
				else {
					reader.SkipField();
				}
			}
			// An empty message with no supplied instance ends here and throws, since Component is
			// never created directly.
			if(obj == null) TypeModel.ThrowCannotCreateInstance(typeof(Behave.NewAssets.Component));
			return obj;
		}

		/// <summary>
		/// Outermost level for the whole node hierarchy (key 12). OnPreSerialization runs before
		/// any field is written and OnPostSerialisation after the position, at the Component level
		/// and again at the OutputComponent level when the node is one. Field 101, the component
		/// chain, precedes field 1, the position, because Read(Node) needs an instance before it
		/// can store a position.
		/// </summary>
		private static void Write(Behave.NewAssets.Node obj, ProtoWriter writer) {
			Behave.NewAssets.Component component = obj as Behave.NewAssets.Component;
			OutputComponent output = obj as OutputComponent;
			if(component != null) {
				// For an OutputComponent both calls run, the Component one first.
				component.OnPreSerialization();
				if(output != null) output.OnPreSerialization();
			}
			SubItemToken token;
			// A node that is not a Component writes no field 101; only a node whose runtime type
			// is exactly Node gets past the type check without it.
			if(component != null) {
				ProtoWriter.WriteFieldHeader(101, WireType.String, writer);
				token = ProtoWriter.StartSubItem(null, writer);
				Write(component, writer);
				ProtoWriter.EndSubItem(token, writer);
			}
			else if(obj.GetType() != typeof(Behave.NewAssets.Node)) {
				TypeModel.ThrowUnexpectedSubtype(typeof(Behave.NewAssets.Node), obj.GetType());
			}
			// The position is written as an ordinary nested message rather than a tracked net
			// object.
			Point position = obj.m_Position;
			if(position != null) {
				ProtoWriter.WriteFieldHeader(1, WireType.String, writer);
				token = ProtoWriter.StartSubItem(position, writer);
				Write(position, writer);
				ProtoWriter.EndSubItem(token, writer);
			}
			// The post hooks run in the same order as the pre hooks, after every field including
			// the nested component chain has been written.
			if(component != null) {
				component.OnPostSerialisation();
				if(output != null) output.OnPostSerialisation();
			}
		}

		/// <summary>
		/// Mirrors Write(Node): field 101 builds the component chain through Read(Component), field
		/// 1 fills the position, and other fields are skipped. A bare Node is never created here,
		/// so a position or unknown field before field 101, or an empty message with no instance,
		/// throws.
		/// </summary>
		private static Behave.NewAssets.Node Read(Behave.NewAssets.Node obj, ProtoReader reader) {
			int field;
			while((field = reader.ReadFieldHeader()) > 0) {
				SubItemToken token;
				if(field == 1) {
					if(obj == null) TypeModel.ThrowCannotCreateInstance(typeof(Behave.NewAssets.Node));
					Point current = obj.m_Position;
					token = ProtoReader.StartSubItem(reader);
					// Read(Point) merges into the current position when there is one and otherwise
					// creates a new Point.
					Point position = Read(current, reader);
					ProtoReader.EndSubItem(token, reader);
					if(position != null) obj.m_Position = position;
				}
				else if(field == 101) {
					if(obj != null && !(obj is Behave.NewAssets.Component)) {
						TypeModel.ThrowCannotCreateInstance(typeof(Behave.NewAssets.Component));
						obj = (Behave.NewAssets.Node)ProtoReader.Merge(reader, obj, null);
					}
					Behave.NewAssets.Component component = (Behave.NewAssets.Component)obj;
					token = ProtoReader.StartSubItem(reader);
					obj = Read(component, reader);
					ProtoReader.EndSubItem(token, reader);
				}
				else {
					if(obj == null) TypeModel.ThrowCannotCreateInstance(typeof(Behave.NewAssets.Node));
					reader.SkipField();
				}
			}
			if(obj == null) TypeModel.ThrowCannotCreateInstance(typeof(Behave.NewAssets.Node));
			// OnDeserialized runs only after the whole node, with all nested levels and referenced
			// objects, has been read, at the Component level and then the OutputComponent level
			// when applicable.
			Behave.NewAssets.Component deserialized = obj as Behave.NewAssets.Component;
			if(deserialized != null) {
				deserialized.OnDeserialized();
				OutputComponent output = deserialized as OutputComponent;
				if(output != null) output.OnDeserialized();
			}
			return obj;
		}

		/// <summary>
		/// Second level for components with outputs: the concrete subtype is written first under
		/// fields 101 to 106, then each output Connection as repeated field 1. Branch order decides
		/// the field number when an instance passes more than one is-test.
		/// </summary>
		private static void Write(OutputComponent obj, ProtoWriter writer) {
			SubItemToken token;
			if(obj is Decorator) {
				ProtoWriter.WriteFieldHeader(101, WireType.String, writer);
				token = ProtoWriter.StartSubItem(null, writer);
				Write((Decorator)obj, writer);
				ProtoWriter.EndSubItem(token, writer);
			}
			else if(obj is DecoratorComponent) {
				ProtoWriter.WriteFieldHeader(102, WireType.String, writer);
				token = ProtoWriter.StartSubItem(null, writer);
				Write((DecoratorComponent)obj, writer);
				ProtoWriter.EndSubItem(token, writer);
			}
			else if(obj is Sequence) {
				ProtoWriter.WriteFieldHeader(103, WireType.String, writer);
				token = ProtoWriter.StartSubItem(null, writer);
				Write((Sequence)obj, writer);
				ProtoWriter.EndSubItem(token, writer);
			}
			else if(obj is Selector) {
				ProtoWriter.WriteFieldHeader(104, WireType.String, writer);
				token = ProtoWriter.StartSubItem(null, writer);
				Write((Selector)obj, writer);
				ProtoWriter.EndSubItem(token, writer);
			}
			else if(obj is PrioritySelector) {
				ProtoWriter.WriteFieldHeader(105, WireType.String, writer);
				token = ProtoWriter.StartSubItem(null, writer);
				Write((PrioritySelector)obj, writer);
				ProtoWriter.EndSubItem(token, writer);
			}
			else if(obj is Parallel) {
				ProtoWriter.WriteFieldHeader(106, WireType.String, writer);
				token = ProtoWriter.StartSubItem(null, writer);
				Write((Parallel)obj, writer);
				ProtoWriter.EndSubItem(token, writer);
			}
			else if(obj.GetType() != typeof(OutputComponent)) {
				TypeModel.ThrowUnexpectedSubtype(typeof(OutputComponent), obj.GetType());
			}
			// Connections are written as tracked references, so a Connection also reachable from a
			// tree or from another component's input is stored once.
			List<Connection> outputs = obj.m_Output;
			if(outputs != null) {
				foreach(Connection connection in outputs) {
					ProtoWriter.WriteFieldHeader(1, WireType.String, writer);
					BclHelpers.WriteNetObject(connection, writer, 20, ReferenceOptions);
				}
			}
		}

		/// <summary>
		/// Hands subtype fields 101 to 106 to the matching Read, first creating and registering the
		/// subtype instance if the caller supplied one of a different type, and appends field-1
		/// connections to the output list. A connection field seen before any instance exists
		/// throws, as does an empty message with none supplied.
		/// </summary>
		private static OutputComponent Read(OutputComponent obj, ProtoReader reader) {
			int field;
			while((field = reader.ReadFieldHeader()) > 0) {
				SubItemToken token;
				if(field == 1) {
					if(obj == null) TypeModel.ThrowCannotCreateInstance(typeof(OutputComponent));
					// Same append-or-create rule as the parameter list: existing outputs stay and
					// the newly read ones follow them.
					List<Connection> list = obj.m_Output;
					List<Connection> original = list;
					if(list == null)
						list = new List<Connection>();
					int fieldNumber = reader.FieldNumber;
					do
						list.Add((Connection)BclHelpers.ReadNetObject(null, reader, 20, typeof(Connection), ReferenceOptions));
					while(reader.TryReadFieldHeader(fieldNumber));
					if(original != list) obj.m_Output = list;
				}
				else if(field == 101) {
					if(obj != null && !(obj is Decorator)) {
						Decorator created = new Decorator();
						ProtoReader.NoteObject(created, reader);
						obj = (OutputComponent)ProtoReader.Merge(reader, obj, created);
					}
					// With obj null the cast yields null, leaving creation to Read(Decorator).
					Decorator decorator = (Decorator)obj;
					token = ProtoReader.StartSubItem(reader);
					obj = Read(decorator, reader);
					ProtoReader.EndSubItem(token, reader);
				}
				else if(field == 102) {
					if(obj != null && !(obj is DecoratorComponent)) {
						TypeModel.ThrowCannotCreateInstance(typeof(DecoratorComponent));
						obj = (OutputComponent)ProtoReader.Merge(reader, obj, null);
					}
					DecoratorComponent decoratorComponent = (DecoratorComponent)obj;
					token = ProtoReader.StartSubItem(reader);
					obj = Read(decoratorComponent, reader);
					ProtoReader.EndSubItem(token, reader);
				}
				else if(field == 103) {
					if(obj != null && !(obj is Sequence)) {
						Sequence created = new Sequence();
						ProtoReader.NoteObject(created, reader);
						obj = (OutputComponent)ProtoReader.Merge(reader, obj, created);
					}
					Sequence sequence = (Sequence)obj;
					token = ProtoReader.StartSubItem(reader);
					obj = Read(sequence, reader);
					ProtoReader.EndSubItem(token, reader);
				}
				else if(field == 104) {
					if(obj != null && !(obj is Selector)) {
						Selector created = new Selector();
						ProtoReader.NoteObject(created, reader);
						obj = (OutputComponent)ProtoReader.Merge(reader, obj, created);
					}
					Selector selector = (Selector)obj;
					token = ProtoReader.StartSubItem(reader);
					obj = Read(selector, reader);
					ProtoReader.EndSubItem(token, reader);
				}
				else if(field == 105) {
					if(obj != null && !(obj is PrioritySelector)) {
						PrioritySelector created = new PrioritySelector();
						ProtoReader.NoteObject(created, reader);
						obj = (OutputComponent)ProtoReader.Merge(reader, obj, created);
					}
					PrioritySelector prioritySelector = (PrioritySelector)obj;
					token = ProtoReader.StartSubItem(reader);
					obj = Read(prioritySelector, reader);
					ProtoReader.EndSubItem(token, reader);
				}
				else if(field == 106) {
					if(obj != null && !(obj is Parallel)) {
						Parallel created = new Parallel();
						ProtoReader.NoteObject(created, reader);
						obj = (OutputComponent)ProtoReader.Merge(reader, obj, created);
					}
					Parallel parallel = (Parallel)obj;
					token = ProtoReader.StartSubItem(reader);
					obj = Read(parallel, reader);
					ProtoReader.EndSubItem(token, reader);
				}
				else {
					// Unknown fields are skipped only once an instance exists; before that they
					// throw.
					if(obj == null) TypeModel.ThrowCannotCreateInstance(typeof(OutputComponent));
					reader.SkipField();
				}
			}
			if(obj == null) TypeModel.ThrowCannotCreateInstance(typeof(OutputComponent));
			return obj;
		}

		/// <summary>
		/// Third level: Interrupter under 101, Repeater under 102, then the control Connection as
		/// tracked field 1.
		/// </summary>
		private static void Write(DecoratorComponent obj, ProtoWriter writer) {
			SubItemToken token;
			if(obj is Interrupter) {
				ProtoWriter.WriteFieldHeader(101, WireType.String, writer);
				token = ProtoWriter.StartSubItem(null, writer);
				Write((Interrupter)obj, writer);
				ProtoWriter.EndSubItem(token, writer);
			}
			else if(obj is Repeater) {
				ProtoWriter.WriteFieldHeader(102, WireType.String, writer);
				token = ProtoWriter.StartSubItem(null, writer);
				Write((Repeater)obj, writer);
				ProtoWriter.EndSubItem(token, writer);
			}
			else if(obj.GetType() != typeof(DecoratorComponent)) {
				TypeModel.ThrowUnexpectedSubtype(typeof(DecoratorComponent), obj.GetType());
			}
			// A null control writes no field 1, and on read the member then keeps its constructed
			// value.
			Connection control = obj.m_Control;
			if(control != null) {
				ProtoWriter.WriteFieldHeader(1, WireType.String, writer);
				BclHelpers.WriteNetObject(control, writer, 20, ReferenceOptions);
			}
		}

		/// <summary>
		/// Like Read(OutputComponent): subtype fields 101 and 102 create or switch the instance and
		/// delegate, field 1 merges into the current control Connection, and a base or unknown
		/// field before any instance exists throws.
		/// </summary>
		private static DecoratorComponent Read(DecoratorComponent obj, ProtoReader reader) {
			int field;
			while((field = reader.ReadFieldHeader()) > 0) {
				SubItemToken token;
				if(field == 1) {
					if(obj == null) TypeModel.ThrowCannotCreateInstance(typeof(DecoratorComponent));
					Connection control = (Connection)BclHelpers.ReadNetObject(obj.m_Control, reader, 20, typeof(Connection), ReferenceOptions);
					if(control != null) obj.m_Control = control;
				}
				else if(field == 101) {
					if(obj != null && !(obj is Interrupter)) {
						Interrupter created = new Interrupter();
						ProtoReader.NoteObject(created, reader);
						obj = (DecoratorComponent)ProtoReader.Merge(reader, obj, created);
					}
					Interrupter interrupter = (Interrupter)obj;
					token = ProtoReader.StartSubItem(reader);
					obj = Read(interrupter, reader);
					ProtoReader.EndSubItem(token, reader);
				}
				else if(field == 102) {
					if(obj != null && !(obj is Repeater)) {
						Repeater created = new Repeater();
						ProtoReader.NoteObject(created, reader);
						obj = (DecoratorComponent)ProtoReader.Merge(reader, obj, created);
					}
					Repeater repeater = (Repeater)obj;
					token = ProtoReader.StartSubItem(reader);
					obj = Read(repeater, reader);
					ProtoReader.EndSubItem(token, reader);
				}
				else {
					if(obj == null) TypeModel.ThrowCannotCreateInstance(typeof(DecoratorComponent));
					reader.SkipField();
				}
			}
			if(obj == null) TypeModel.ThrowCannotCreateInstance(typeof(DecoratorComponent));
			return obj;
		}

		/// <summary>
		/// Repeater has no fields of its own, so this writes nothing beyond the type check; the
		/// empty field-102 block written by the caller is what marks the node as a Repeater.
		/// </summary>
		private static void Write(Repeater obj, ProtoWriter writer) {
			if(obj.GetType() != typeof(Repeater)) TypeModel.ThrowUnexpectedSubtype(typeof(Repeater), obj.GetType());
		}

		/// <summary>
		/// Skips any field it finds and returns the supplied instance or a new registered Repeater,
		/// so an empty block is enough to create one.
		/// </summary>
		private static Repeater Read(Repeater obj, ProtoReader reader) {
			while(reader.ReadFieldHeader() > 0) {
				if(obj == null) {
					obj = new Repeater();
					ProtoReader.NoteObject(obj, reader);
				}
				reader.SkipField();
			}
			if(obj == null) {
				obj = new Repeater();
				ProtoReader.NoteObject(obj, reader);
			}
			return obj;
		}

		/// <summary>
		/// Interrupter carries no fields; the empty field-101 block of Write(DecoratorComponent)
		/// alone identifies it.
		/// </summary>
		private static void Write(Interrupter obj, ProtoWriter writer) {
			if(obj.GetType() != typeof(Interrupter)) TypeModel.ThrowUnexpectedSubtype(typeof(Interrupter), obj.GetType());
		}

		/// <summary>
		/// Returns the supplied instance or a new registered Interrupter, skipping any field
		/// present.
		/// </summary>
		private static Interrupter Read(Interrupter obj, ProtoReader reader) {
			while(reader.ReadFieldHeader() > 0) {
				if(obj == null) {
					obj = new Interrupter();
					ProtoReader.NoteObject(obj, reader);
				}
				reader.SkipField();
			}
			if(obj == null) {
				obj = new Interrupter();
				ProtoReader.NoteObject(obj, reader);
			}
			return obj;
		}

		/// <summary>
		/// Same three fields and encoding as the Action level: name as field 1, string parameter as
		/// field 2, float parameter as fixed32 field 3, with null strings and 0f left out.
		/// </summary>
		private static void Write(Decorator obj, ProtoWriter writer) {
			if(obj.GetType() != typeof(Decorator)) TypeModel.ThrowUnexpectedSubtype(typeof(Decorator), obj.GetType());
			string name = obj.m_Name;
			if(name != null) {
				ProtoWriter.WriteFieldHeader(1, WireType.String, writer);
				ProtoWriter.WriteString(name, writer);
			}
			string stringParameter = obj.m_StringParameter;
			if(stringParameter != null) {
				ProtoWriter.WriteFieldHeader(2, WireType.String, writer);
				ProtoWriter.WriteString(stringParameter, writer);
			}
			float floatParameter = obj.m_FloatParameter;
			if(floatParameter != 0f) {
				ProtoWriter.WriteFieldHeader(3, WireType.Fixed32, writer);
				ProtoWriter.WriteSingle(floatParameter, writer);
			}
		}

		/// <summary>
		/// Creates and registers a Decorator on the first field or after an empty block; fields 1
		/// to 3 overwrite the matching members and others are skipped.
		/// </summary>
		private static Decorator Read(Decorator obj, ProtoReader reader) {
			int field;
			while((field = reader.ReadFieldHeader()) > 0) {
				if(obj == null) {
					obj = new Decorator();
					ProtoReader.NoteObject(obj, reader);
				}
				if(field == 1) {
					string name = reader.ReadString();
					if(name != null) obj.m_Name = name;
				}
				else if(field == 2) {
					string stringParameter = reader.ReadString();
					if(stringParameter != null) obj.m_StringParameter = stringParameter;
				}
				else if(field == 3) {
					obj.m_FloatParameter = reader.ReadSingle();
				}
				else {
					reader.SkipField();
				}
			}
			if(obj == null) {
				obj = new Decorator();
				ProtoReader.NoteObject(obj, reader);
			}
			return obj;
		}

		/// <summary>
		/// Enums go out through explicit wire numbers instead of a cast: One as 1 and All as 2 for
		/// component completion, Success as 0, Failure as 1 and SuccessOrFailure as 2 for child
		/// completion. A value equal to the enum's default is not written at all, and any value
		/// outside the listed cases throws through ThrowEnumException.
		/// </summary>
		private static void Write(Parallel obj, ProtoWriter writer) {
			if(obj.GetType() != typeof(Parallel)) TypeModel.ThrowUnexpectedSubtype(typeof(Parallel), obj.GetType());
			ComponentCompletionType componentCompletion = obj.m_ComponentCompletion;
			if(componentCompletion != default(ComponentCompletionType)) {
				ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
				switch(componentCompletion) {
					case ComponentCompletionType.One: ProtoWriter.WriteInt32(1, writer); break;
					case ComponentCompletionType.All: ProtoWriter.WriteInt32(2, writer); break;
					default: ProtoWriter.ThrowEnumException(writer, componentCompletion); break;
				}
			}
			ChildCompletionType childCompletion = obj.m_ChildCompletion;
			if(childCompletion != default(ChildCompletionType)) {
				ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer);
				switch(childCompletion) {
					case ChildCompletionType.Success: ProtoWriter.WriteInt32(0, writer); break;
					case ChildCompletionType.Failure: ProtoWriter.WriteInt32(1, writer); break;
					case ChildCompletionType.SuccessOrFailure: ProtoWriter.WriteInt32(2, writer); break;
					default: ProtoWriter.ThrowEnumException(writer, childCompletion); break;
				}
			}
		}

		/// <summary>
		/// Wire numbers are mapped back with the same tables, so a number outside them, such as 3
		/// for component completion, throws instead of being stored. Only fields present in the
		/// stream overwrite the instance's members; an absent one keeps its constructed value.
		/// </summary>
		private static Parallel Read(Parallel obj, ProtoReader reader) {
			ComponentCompletionType componentCompletion = default(ComponentCompletionType);
			ChildCompletionType childCompletion = default(ChildCompletionType);
			int field;
			while((field = reader.ReadFieldHeader()) > 0) {
				if(obj == null) {
					obj = new Parallel();
					ProtoReader.NoteObject(obj, reader);
				}
				int value;
				if(field == 1) {
					value = reader.ReadInt32();
					switch(value) {
						case 1: componentCompletion = ComponentCompletionType.One; break;
						case 2: componentCompletion = ComponentCompletionType.All; break;
						default: reader.ThrowEnumException(typeof(ComponentCompletionType), value); break;
					}
					obj.m_ComponentCompletion = componentCompletion;
				}
				else if(field == 2) {
					value = reader.ReadInt32();
					switch(value) {
						case 0: childCompletion = ChildCompletionType.Success; break;
						case 1: childCompletion = ChildCompletionType.Failure; break;
						case 2: childCompletion = ChildCompletionType.SuccessOrFailure; break;
						default: reader.ThrowEnumException(typeof(ChildCompletionType), value); break;
					}
					obj.m_ChildCompletion = childCompletion;
				}
				else {
					reader.SkipField();
				}
			}
			if(obj == null) {
				obj = new Parallel();
				ProtoReader.NoteObject(obj, reader);
			}
			return obj;
		}

		/// <summary>
		/// Sequence has no fields of its own; the empty field-103 block from Write(OutputComponent)
		/// marks the type.
		/// </summary>
		private static void Write(Sequence obj, ProtoWriter writer) {
			if(obj.GetType() != typeof(Sequence)) TypeModel.ThrowUnexpectedSubtype(typeof(Sequence), obj.GetType());
		}

		/// <summary>
		/// Returns the supplied instance or a new registered Sequence, skipping any field present.
		/// </summary>
		private static Sequence Read(Sequence obj, ProtoReader reader) {
			while(reader.ReadFieldHeader() > 0) {
				if(obj == null) {
					obj = new Sequence();
					ProtoReader.NoteObject(obj, reader);
				}
				reader.SkipField();
			}
			if(obj == null) {
				obj = new Sequence();
				ProtoReader.NoteObject(obj, reader);
			}
			return obj;
		}

		/// <summary>
		/// Selector has no fields of its own; the empty field-104 block marks the type.
		/// </summary>
		private static void Write(Selector obj, ProtoWriter writer) {
			if(obj.GetType() != typeof(Selector)) TypeModel.ThrowUnexpectedSubtype(typeof(Selector), obj.GetType());
		}

		/// <summary>
		/// Returns the supplied instance or a new registered Selector, skipping any field present.
		/// </summary>
		private static Selector Read(Selector obj, ProtoReader reader) {
			while(reader.ReadFieldHeader() > 0) {
				if(obj == null) {
					obj = new Selector();
					ProtoReader.NoteObject(obj, reader);
				}
				reader.SkipField();
			}
			if(obj == null) {
				obj = new Selector();
				ProtoReader.NoteObject(obj, reader);
			}
			return obj;
		}

		/// <summary>
		/// Output names go out as one field-1 string per entry, in list order, so the order read
		/// back matches the list.
		/// </summary>
		private static void Write(PrioritySelector obj, ProtoWriter writer) {
			if(obj.GetType() != typeof(PrioritySelector)) TypeModel.ThrowUnexpectedSubtype(typeof(PrioritySelector), obj.GetType());
			List<string> outputNames = obj.m_OutputNames;
			if(outputNames != null) {
				foreach(string outputName in outputNames) {
					ProtoWriter.WriteFieldHeader(1, WireType.String, writer);
					ProtoWriter.WriteString(outputName, writer);
				}
			}
		}

		/// <summary>
		/// Names are appended to any list already on the instance; a new list is stored only when
		/// the member was null.
		/// </summary>
		private static PrioritySelector Read(PrioritySelector obj, ProtoReader reader) {
			int field;
			while((field = reader.ReadFieldHeader()) > 0) {
				if(obj == null) {
					obj = new PrioritySelector();
					ProtoReader.NoteObject(obj, reader);
				}
				if(field == 1) {
					List<string> list = obj.m_OutputNames;
					List<string> original = list;
					if(list == null)
						list = new List<string>();
					int fieldNumber = reader.FieldNumber;
					do
						list.Add(reader.ReadString());
					while(reader.TryReadFieldHeader(fieldNumber));
					if(original != list) obj.m_OutputNames = list;
				}
				else {
					reader.SkipField();
				}
			}
			if(obj == null) {
				obj = new PrioritySelector();
				ProtoReader.NoteObject(obj, reader);
			}
			return obj;
		}

		/// <summary>
		/// The target tree is written as a tracked reference under key 35 and each ParameterValue
		/// as a tracked reference under key 26, so values pointing at shared Parameter objects keep
		/// that sharing.
		/// </summary>
		private static void Write(Reference obj, ProtoWriter writer) {
			if(obj.GetType() != typeof(Reference)) TypeModel.ThrowUnexpectedSubtype(typeof(Reference), obj.GetType());
			Tree target = obj.m_Target;
			if(target != null) {
				ProtoWriter.WriteFieldHeader(1, WireType.String, writer);
				BclHelpers.WriteNetObject(target, writer, 35, ReferenceOptions);
			}
			List<ParameterValue> parameterValues = obj.m_ParameterValues;
			if(parameterValues != null) {
				foreach(ParameterValue parameterValue in parameterValues) {
					ProtoWriter.WriteFieldHeader(2, WireType.String, writer);
					BclHelpers.WriteNetObject(parameterValue, writer, 26, ReferenceOptions);
				}
			}
		}

		/// <summary>
		/// Field 1 reads into the current target; field 2 appends parameter values to the existing
		/// list or to a new one that is then stored.
		/// </summary>
		private static Reference Read(Reference obj, ProtoReader reader) {
			int field;
			while((field = reader.ReadFieldHeader()) > 0) {
				if(obj == null) {
					obj = new Reference();
					ProtoReader.NoteObject(obj, reader);
				}
				if(field == 1) {
					Tree target = (Tree)BclHelpers.ReadNetObject(obj.m_Target, reader, 35, typeof(Tree), ReferenceOptions);
					if(target != null) obj.m_Target = target;
				}
				else if(field == 2) {
					List<ParameterValue> list = obj.m_ParameterValues;
					List<ParameterValue> original = list;
					if(list == null)
						list = new List<ParameterValue>();
					int fieldNumber = reader.FieldNumber;
					do
						list.Add((ParameterValue)BclHelpers.ReadNetObject(null, reader, 26, typeof(ParameterValue), ReferenceOptions));
					while(reader.TryReadFieldHeader(fieldNumber));
					if(original != list) obj.m_ParameterValues = list;
				}
				else {
					reader.SkipField();
				}
			}
			if(obj == null) {
				obj = new Reference();
				ProtoReader.NoteObject(obj, reader);
			}
			return obj;
		}

		/// <summary>
		/// Debugger message: ID is always written, even when 0, while Name is left out when null.
		/// AppendExtensionData re-emits fields captured on an earlier read, so fields this model
		/// does not know survive a read followed by a write.
		/// </summary>
		private static void Write(AddAgent obj, ProtoWriter writer) {
			if(obj.GetType() != typeof(AddAgent)) TypeModel.ThrowUnexpectedSubtype(typeof(AddAgent), obj.GetType());
			ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
			ProtoWriter.WriteInt32(obj.ID, writer);
			string name = obj.Name;
			if(name != null) {
				ProtoWriter.WriteFieldHeader(2, WireType.String, writer);
				ProtoWriter.WriteString(name, writer);
			}
			ProtoWriter.AppendExtensionData(obj, writer);
		}

		/// <summary>
		/// Unrecognised fields are kept in the instance's extension data instead of being skipped.
		/// </summary>
		private static AddAgent Read(AddAgent obj, ProtoReader reader) {
			int field;
			while((field = reader.ReadFieldHeader()) > 0) {
				if(obj == null) {
					obj = new AddAgent();
					ProtoReader.NoteObject(obj, reader);
				}
				if(field == 1) {
					obj.ID = reader.ReadInt32();
				}
				else if(field == 2) {
					string name = reader.ReadString();
					if(name != null) obj.Name = name;
				}
				else {
					reader.AppendExtensionData(obj);
				}
			}
			if(obj == null) {
				obj = new AddAgent();
				ProtoReader.NoteObject(obj, reader);
			}
			return obj;
		}

		/// <summary>
		/// Tree IDs are written unpacked, one varint field-2 entry per element, after the
		/// always-present ID.
		/// </summary>
		private static void Write(AddAgentTrees obj, ProtoWriter writer) {
			if(obj.GetType() != typeof(AddAgentTrees)) TypeModel.ThrowUnexpectedSubtype(typeof(AddAgentTrees), obj.GetType());
			ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
			ProtoWriter.WriteInt32(obj.ID, writer);
			int[] treeIDs = obj.TreeIDs;
			if(treeIDs != null) {
				foreach(int treeID in treeIDs) {
					ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer);
					ProtoWriter.WriteInt32(treeID, writer);
				}
			}
			ProtoWriter.AppendExtensionData(obj, writer);
		}

		/// <summary>
		/// Accepts both encodings of the repeated int field: unpacked varint entries read while the
		/// same field number repeats, and a packed length-delimited block of consecutive varints.
		/// New values are appended to any existing array by building a new one, so existing [4, 9]
		/// plus read [2] gives [4, 9, 2].
		/// </summary>
		private static AddAgentTrees Read(AddAgentTrees obj, ProtoReader reader) {
			int field;
			while((field = reader.ReadFieldHeader()) > 0) {
				if(obj == null) {
					obj = new AddAgentTrees();
					ProtoReader.NoteObject(obj, reader);
				}
				if(field == 1) {
					obj.ID = reader.ReadInt32();
				}
				else if(field == 2) {
					int[] existing = obj.TreeIDs;
					List<int> values = new List<int>();
					// A length-delimited header means the sender packed the values into one block,
					// which HasSubValue walks until the block ends.
					if(reader.WireType != WireType.String) {
						int fieldNumber = reader.FieldNumber;
						do
							values.Add(reader.ReadInt32());
						while(reader.TryReadFieldHeader(fieldNumber));
					}
					else {
						SubItemToken token = ProtoReader.StartSubItem(reader);
						while(ProtoReader.HasSubValue(WireType.Variant, reader)) {
							values.Add(reader.ReadInt32());
						}
						ProtoReader.EndSubItem(token, reader);
					}
					// offset is the number of IDs already present; copying those first keeps them
					// ahead of the newly read ones.
					int offset = existing == null ? 0 : existing.Length;
					int[] combined = new int[offset + values.Count];
					if(offset != 0) existing.CopyTo(combined, 0);
					values.CopyTo(combined, offset);
					obj.TreeIDs = combined;
				}
				else {
					reader.AppendExtensionData(obj);
				}
			}
			if(obj == null) {
				obj = new AddAgentTrees();
				ProtoReader.NoteObject(obj, reader);
			}
			return obj;
		}

		/// <summary>
		/// Both IDs are always written, zero included, followed by any preserved extension data.
		/// </summary>
		private static void Write(AddBreakPoint obj, ProtoWriter writer) {
			if(obj.GetType() != typeof(AddBreakPoint)) TypeModel.ThrowUnexpectedSubtype(typeof(AddBreakPoint), obj.GetType());
			ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
			ProtoWriter.WriteInt32(obj.TreeID, writer);
			ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer);
			ProtoWriter.WriteInt32(obj.ComponentID, writer);
			ProtoWriter.AppendExtensionData(obj, writer);
		}

		/// <summary>
		/// Fields 1 and 2 set the two IDs; any other field is kept as extension data.
		/// </summary>
		private static AddBreakPoint Read(AddBreakPoint obj, ProtoReader reader) {
			int field;
			while((field = reader.ReadFieldHeader()) > 0) {
				if(obj == null) {
					obj = new AddBreakPoint();
					ProtoReader.NoteObject(obj, reader);
				}
				if(field == 1) obj.TreeID = reader.ReadInt32();
				else if(field == 2) obj.ComponentID = reader.ReadInt32();
				else reader.AppendExtensionData(obj);
			}
			if(obj == null) {
				obj = new AddBreakPoint();
				ProtoReader.NoteObject(obj, reader);
			}
			return obj;
		}

		/// <summary>
		/// TreeID, Value and Enabled are always written; Name only when it is non-null.
		/// </summary>
		private static void Write(AddOverride obj, ProtoWriter writer) {
			if(obj.GetType() != typeof(AddOverride)) TypeModel.ThrowUnexpectedSubtype(typeof(AddOverride), obj.GetType());
			ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
			ProtoWriter.WriteInt32(obj.TreeID, writer);
			string name = obj.Name;
			if(name != null) {
				ProtoWriter.WriteFieldHeader(2, WireType.String, writer);
				ProtoWriter.WriteString(name, writer);
			}
			ProtoWriter.WriteFieldHeader(3, WireType.Variant, writer);
			ProtoWriter.WriteInt32(obj.Value, writer);
			ProtoWriter.WriteFieldHeader(4, WireType.Variant, writer);
			ProtoWriter.WriteBoolean(obj.Enabled, writer);
			ProtoWriter.AppendExtensionData(obj, writer);
		}

		/// <summary>
		/// Fields 1 to 4 set the members directly, a null name leaves Name unchanged, and other
		/// fields are kept as extension data.
		/// </summary>
		private static AddOverride Read(AddOverride obj, ProtoReader reader) {
			int field;
			while((field = reader.ReadFieldHeader()) > 0) {
				if(obj == null) {
					obj = new AddOverride();
					ProtoReader.NoteObject(obj, reader);
				}
				if(field == 1) {
					obj.TreeID = reader.ReadInt32();
				}
				else if(field == 2) {
					string name = reader.ReadString();
					if(name != null) obj.Name = name;
				}
				else if(field == 3) {
					obj.Value = reader.ReadInt32();
				}
				else if(field == 4) {
					obj.Enabled = reader.ReadBoolean();
				}
				else {
					reader.AppendExtensionData(obj);
				}
			}
			if(obj == null) {
				obj = new AddOverride();
				ProtoReader.NoteObject(obj, reader);
			}
			return obj;
		}

		/// <summary>
		/// Asset data goes out as a single bytes field; library action names go out as one field-4
		/// string each with null entries dropped, so ["a", null, "b"] reads back as ["a", "b"].
		/// </summary>
		private static void Write(AddTree obj, ProtoWriter writer) {
			if(obj.GetType() != typeof(AddTree)) TypeModel.ThrowUnexpectedSubtype(typeof(AddTree), obj.GetType());
			ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
			ProtoWriter.WriteInt32(obj.ID, writer);
			string name = obj.Name;
			if(name != null) {
				ProtoWriter.WriteFieldHeader(2, WireType.String, writer);
				ProtoWriter.WriteString(name, writer);
			}
			byte[] assetData = obj.AssetData;
			if(assetData != null) {
				ProtoWriter.WriteFieldHeader(3, WireType.String, writer);
				ProtoWriter.WriteBytes(assetData, writer);
			}
			string[] libraryActionNames = obj.LibraryActionNames;
			if(libraryActionNames != null) {
				foreach(string actionName in libraryActionNames) {
					if(actionName == null)
						continue;
					ProtoWriter.WriteFieldHeader(4, WireType.String, writer);
					ProtoWriter.WriteString(actionName, writer);
				}
			}
			ProtoWriter.AppendExtensionData(obj, writer);
		}

		/// <summary>
		/// Field 3 joins bytes onto any existing asset data and field 4 appends names onto any
		/// existing array, both by building new arrays; unknown fields become extension data.
		/// </summary>
		private static AddTree Read(AddTree obj, ProtoReader reader) {
			int field;
			while((field = reader.ReadFieldHeader()) > 0) {
				if(obj == null) {
					obj = new AddTree();
					ProtoReader.NoteObject(obj, reader);
				}
				if(field == 1) {
					obj.ID = reader.ReadInt32();
				}
				else if(field == 2) {
					string name = reader.ReadString();
					if(name != null) obj.Name = name;
				}
				else if(field == 3) {
					// AppendBytes concatenates onto the bytes already in AssetData, so reading
					// into a populated instance or meeting field 3 twice yields the joined buffer.
					byte[] assetData = ProtoReader.AppendBytes(obj.AssetData, reader);
					if(assetData != null) obj.AssetData = assetData;
				}
				else if(field == 4) {
					// Same append scheme as the tree IDs, without a packed branch since strings
					// are never packed.
					string[] existing = obj.LibraryActionNames;
					List<string> values = new List<string>();
					int fieldNumber = reader.FieldNumber;
					do
						values.Add(reader.ReadString());
					while(reader.TryReadFieldHeader(fieldNumber));
					int offset = existing == null ? 0 : existing.Length;
					string[] combined = new string[offset + values.Count];
					if(offset != 0) existing.CopyTo(combined, 0);
					values.CopyTo(combined, offset);
					obj.LibraryActionNames = combined;
				}
				else {
					reader.AppendExtensionData(obj);
				}
			}
			if(obj == null) {
				obj = new AddTree();
				ProtoReader.NoteObject(obj, reader);
			}
			return obj;
		}

		/// <summary>
		/// Name and base class are plain strings; each supported tree is a tracked reference under
		/// key 35, so a tree also listed in the library is stored once.
		/// </summary>
		private static void Write(AgentBlueprint obj, ProtoWriter writer) {
			if(obj.GetType() != typeof(AgentBlueprint)) TypeModel.ThrowUnexpectedSubtype(typeof(AgentBlueprint), obj.GetType());
			string name = obj.m_Name;
			if(name != null) {
				ProtoWriter.WriteFieldHeader(1, WireType.String, writer);
				ProtoWriter.WriteString(name, writer);
			}
			string baseClass = obj.m_BaseClass;
			if(baseClass != null) {
				ProtoWriter.WriteFieldHeader(2, WireType.String, writer);
				ProtoWriter.WriteString(baseClass, writer);
			}
			List<Tree> supportedTrees = obj.m_SupportedTrees;
			if(supportedTrees != null) {
				foreach(Tree tree in supportedTrees) {
					ProtoWriter.WriteFieldHeader(3, WireType.String, writer);
					BclHelpers.WriteNetObject(tree, writer, 35, ReferenceOptions);
				}
			}
		}

		/// <summary>
		/// Field 3 appends trees to the existing list or to a new one that is then stored.
		/// </summary>
		private static AgentBlueprint Read(AgentBlueprint obj, ProtoReader reader) {
			int field;
			while((field = reader.ReadFieldHeader()) > 0) {
				if(obj == null) {
					obj = new AgentBlueprint();
					ProtoReader.NoteObject(obj, reader);
				}
				if(field == 1) {
					string name = reader.ReadString();
					if(name != null) obj.m_Name = name;
				}
				else if(field == 2) {
					string baseClass = reader.ReadString();
					if(baseClass != null) obj.m_BaseClass = baseClass;
				}
				else if(field == 3) {
					List<Tree> list = obj.m_SupportedTrees;
					List<Tree> original = list;
					if(list == null)
						list = new List<Tree>();
					int fieldNumber = reader.FieldNumber;
					do
						list.Add((Tree)BclHelpers.ReadNetObject(null, reader, 35, typeof(Tree), ReferenceOptions));
					while(reader.TryReadFieldHeader(fieldNumber));
					if(original != list) obj.m_SupportedTrees = list;
				}
				else {
					reader.SkipField();
				}
			}
			if(obj == null) {
				obj = new AgentBlueprint();
				ProtoReader.NoteObject(obj, reader);
			}
			return obj;
		}

		/// <summary>
		/// IP goes out as raw bytes when non-null; Port is always written.
		/// </summary>
		private static void Write(BroadcastAvailable obj, ProtoWriter writer) {
			if(obj.GetType() != typeof(BroadcastAvailable)) TypeModel.ThrowUnexpectedSubtype(typeof(BroadcastAvailable), obj.GetType());
			byte[] ip = obj.IP;
			if(ip != null) {
				ProtoWriter.WriteFieldHeader(1, WireType.String, writer);
				ProtoWriter.WriteBytes(ip, writer);
			}
			ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer);
			ProtoWriter.WriteInt32(obj.Port, writer);
			ProtoWriter.AppendExtensionData(obj, writer);
		}

		private static BroadcastAvailable Read(BroadcastAvailable obj, ProtoReader reader) {
			int field;
			while((field = reader.ReadFieldHeader()) > 0) {
				if(obj == null) {
					obj = new BroadcastAvailable();
					ProtoReader.NoteObject(obj, reader);
				}
				if(field == 1) {
					// As with asset data, bytes are appended to any IP already on the instance.
					byte[] ip = ProtoReader.AppendBytes(obj.IP, reader);
					if(ip != null) obj.IP = ip;
				}
				else if(field == 2) {
					obj.Port = reader.ReadInt32();
				}
				else {
					reader.AppendExtensionData(obj);
				}
			}
			if(obj == null) {
				obj = new BroadcastAvailable();
				ProtoReader.NoteObject(obj, reader);
			}
			return obj;
		}

		/// <summary>
		/// Both ends are written under key 12, the Node entry, so a referenced component is
		/// serialized through the full Node chain the first time it appears and as a reference id
		/// after that. False flags are left out and read back as the constructed values.
		/// </summary>
		private static void Write(Connection obj, ProtoWriter writer) {
			if(obj.GetType() != typeof(Connection)) TypeModel.ThrowUnexpectedSubtype(typeof(Connection), obj.GetType());
			OutputComponent from = obj.m_From;
			if(from != null) {
				ProtoWriter.WriteFieldHeader(1, WireType.String, writer);
				BclHelpers.WriteNetObject(from, writer, 12, ReferenceOptions);
			}
			Behave.NewAssets.Component to = obj.m_To;
			if(to != null) {
				ProtoWriter.WriteFieldHeader(2, WireType.String, writer);
				BclHelpers.WriteNetObject(to, writer, 12, ReferenceOptions);
			}
			bool control = obj.m_Control;
			if(control) {
				ProtoWriter.WriteFieldHeader(3, WireType.Variant, writer);
				ProtoWriter.WriteBoolean(control, writer);
			}
			bool enabled = obj.m_Enabled;
			if(enabled) {
				ProtoWriter.WriteFieldHeader(4, WireType.Variant, writer);
				ProtoWriter.WriteBoolean(enabled, writer);
			}
		}

		/// <summary>
		/// From and To come from the same key 12 stream and are cast to OutputComponent and
		/// Component respectively, so the cast throws if the referenced node is not of the expected
		/// type.
		/// </summary>
		private static Connection Read(Connection obj, ProtoReader reader) {
			int field;
			while((field = reader.ReadFieldHeader()) > 0) {
				if(obj == null) {
					obj = new Connection();
					ProtoReader.NoteObject(obj, reader);
				}
				if(field == 1) {
					OutputComponent from = (OutputComponent)BclHelpers.ReadNetObject(obj.m_From, reader, 12, typeof(OutputComponent), ReferenceOptions);
					if(from != null) obj.m_From = from;
				}
				else if(field == 2) {
					Behave.NewAssets.Component to = (Behave.NewAssets.Component)BclHelpers.ReadNetObject(obj.m_To, reader, 12, typeof(Behave.NewAssets.Component), ReferenceOptions);
					if(to != null) obj.m_To = to;
				}
				else if(field == 3) {
					obj.m_Control = reader.ReadBoolean();
				}
				else if(field == 4) {
					obj.m_Enabled = reader.ReadBoolean();
				}
				else {
					reader.SkipField();
				}
			}
			if(obj == null) {
				obj = new Connection();
				ProtoReader.NoteObject(obj, reader);
			}
			return obj;
		}

		/// <summary>
		/// A false auto-launch flag and a zero frequency are left out.
		/// </summary>
		private static void Write(DebuggerSettings obj, ProtoWriter writer) {
			if(obj.GetType() != typeof(DebuggerSettings)) TypeModel.ThrowUnexpectedSubtype(typeof(DebuggerSettings), obj.GetType());
			bool autoLaunch = obj.m_AutoLaunch;
			if(autoLaunch) {
				ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
				ProtoWriter.WriteBoolean(autoLaunch, writer);
			}
			int defaultFrequency = obj.m_DefaultFrequency;
			if(defaultFrequency != 0) {
				ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer);
				ProtoWriter.WriteInt32(defaultFrequency, writer);
			}
		}

		/// <summary>
		/// Fields 1 and 2 set the two members; others are skipped.
		/// </summary>
		private static DebuggerSettings Read(DebuggerSettings obj, ProtoReader reader) {
			int field;
			while((field = reader.ReadFieldHeader()) > 0) {
				if(obj == null) {
					obj = new DebuggerSettings();
					ProtoReader.NoteObject(obj, reader);
				}
				if(field == 1) obj.m_AutoLaunch = reader.ReadBoolean();
				else if(field == 2) obj.m_DefaultFrequency = reader.ReadInt32();
				else reader.SkipField();
			}
			if(obj == null) {
				obj = new DebuggerSettings();
				ProtoReader.NoteObject(obj, reader);
			}
			return obj;
		}

		/// <summary>
		/// Has no fields of its own; only preserved extension data is written.
		/// </summary>
		private static void Write(InitialStateEnd obj, ProtoWriter writer) {
			if(obj.GetType() != typeof(InitialStateEnd)) TypeModel.ThrowUnexpectedSubtype(typeof(InitialStateEnd), obj.GetType());
			ProtoWriter.AppendExtensionData(obj, writer);
		}

		/// <summary>
		/// Every field present is kept as extension data, so an instance can pass through
		/// unchanged.
		/// </summary>
		private static InitialStateEnd Read(InitialStateEnd obj, ProtoReader reader) {
			while(reader.ReadFieldHeader() > 0) {
				if(obj == null) {
					obj = new InitialStateEnd();
					ProtoReader.NoteObject(obj, reader);
				}
				reader.AppendExtensionData(obj);
			}
			if(obj == null) {
				obj = new InitialStateEnd();
				ProtoReader.NoteObject(obj, reader);
			}
			return obj;
		}

		/// <summary>
		/// OnPreSerialization is called before the type check and OnPostSerialisation after all
		/// five fields, so the hooks wrap the whole library write. Trees and blueprints are tracked
		/// references, which lets a tree that points back at its library refer to it by id; the
		/// debugger settings are a plain nested message.
		/// </summary>
		private static void Write(Library obj, ProtoWriter writer) {
			obj.OnPreSerialization();
			if(obj.GetType() != typeof(Library)) TypeModel.ThrowUnexpectedSubtype(typeof(Library), obj.GetType());
			List<Tree> trees = obj.m_Trees;
			if(trees != null) {
				foreach(Tree tree in trees) {
					ProtoWriter.WriteFieldHeader(1, WireType.String, writer);
					BclHelpers.WriteNetObject(tree, writer, 35, ReferenceOptions);
				}
			}
			List<AgentBlueprint> agentBlueprints = obj.m_AgentBlueprints;
			if(agentBlueprints != null) {
				foreach(AgentBlueprint agentBlueprint in agentBlueprints) {
					ProtoWriter.WriteFieldHeader(2, WireType.String, writer);
					BclHelpers.WriteNetObject(agentBlueprint, writer, 18, ReferenceOptions);
				}
			}
			List<string> mandatoryActions = obj.m_MandatoryActions;
			if(mandatoryActions != null) {
				foreach(string mandatoryAction in mandatoryActions) {
					ProtoWriter.WriteFieldHeader(3, WireType.String, writer);
					ProtoWriter.WriteString(mandatoryAction, writer);
				}
			}
			List<string> mandatoryContexts = obj.m_MandatoryContexts;
			if(mandatoryContexts != null) {
				foreach(string mandatoryContext in mandatoryContexts) {
					ProtoWriter.WriteFieldHeader(4, WireType.String, writer);
					ProtoWriter.WriteString(mandatoryContext, writer);
				}
			}
			DebuggerSettings debuggerSettings = obj.m_DebuggerSettings;
			if(debuggerSettings != null) {
				ProtoWriter.WriteFieldHeader(5, WireType.String, writer);
				// The settings object is passed to StartSubItem because it is a separate object
				// nested in its own block.
				SubItemToken token = ProtoWriter.StartSubItem(debuggerSettings, writer);
				Write(debuggerSettings, writer);
				ProtoWriter.EndSubItem(token, writer);
			}
			obj.OnPostSerialisation();
		}

		/// <summary>
		/// Repeated fields 1 to 4 append to the existing lists or to new ones that are then stored;
		/// field 5 merges into the current settings.
		/// </summary>
		private static Library Read(Library obj, ProtoReader reader) {
			int field;
			while((field = reader.ReadFieldHeader()) > 0) {
				if(obj == null) {
					obj = new Library();
					ProtoReader.NoteObject(obj, reader);
				}
				int fieldNumber;
				if(field == 1) {
					List<Tree> list = obj.m_Trees;
					List<Tree> original = list;
					if(list == null)
						list = new List<Tree>();
					fieldNumber = reader.FieldNumber;
					do
						list.Add((Tree)BclHelpers.ReadNetObject(null, reader, 35, typeof(Tree), ReferenceOptions));
					while(reader.TryReadFieldHeader(fieldNumber));
					if(original != list) obj.m_Trees = list;
				}
				else if(field == 2) {
					List<AgentBlueprint> list = obj.m_AgentBlueprints;
					List<AgentBlueprint> original = list;
					if(list == null)
						list = new List<AgentBlueprint>();
					fieldNumber = reader.FieldNumber;
					do
						list.Add((AgentBlueprint)BclHelpers.ReadNetObject(null, reader, 18, typeof(AgentBlueprint), ReferenceOptions));
					while(reader.TryReadFieldHeader(fieldNumber));
					if(original != list) obj.m_AgentBlueprints = list;
				}
				else if(field == 3) {
					List<string> list = obj.m_MandatoryActions;
					List<string> original = list;
					if(list == null)
						list = new List<string>();
					fieldNumber = reader.FieldNumber;
					do
						list.Add(reader.ReadString());
					while(reader.TryReadFieldHeader(fieldNumber));
					if(original != list) obj.m_MandatoryActions = list;
				}
				else if(field == 4) {
					List<string> list = obj.m_MandatoryContexts;
					List<string> original = list;
					if(list == null)
						list = new List<string>();
					fieldNumber = reader.FieldNumber;
					do
						list.Add(reader.ReadString());
					while(reader.TryReadFieldHeader(fieldNumber));
					if(original != list) obj.m_MandatoryContexts = list;
				}
				else if(field == 5) {
					DebuggerSettings current = obj.m_DebuggerSettings;
					SubItemToken token = ProtoReader.StartSubItem(reader);
					DebuggerSettings debuggerSettings = Read(current, reader);
					ProtoReader.EndSubItem(token, reader);
					if(debuggerSettings != null) obj.m_DebuggerSettings = debuggerSettings;
				}
				else {
					reader.SkipField();
				}
			}
			if(obj == null) {
				obj = new Library();
				ProtoReader.NoteObject(obj, reader);
			}
			// OnDeserialized runs once after the loop, including when the message was empty and a
			// fresh Library was created.
			obj.OnDeserialized();
			return obj;
		}

		/// <summary>
		/// Envelope for one debugger message. Field 1 always carries the MessageType, mapped to the
		/// numbers 0 to 16 listed in the switch, and each non-null payload property is written as
		/// its own nested field 2 to 18. Type and payloads are written independently, so every
		/// non-null payload goes out whatever Type says.
		/// </summary>
		private static void Write(MessageContainer obj, ProtoWriter writer) {
			if(obj.GetType() != typeof(MessageContainer)) TypeModel.ThrowUnexpectedSubtype(typeof(MessageContainer), obj.GetType());
			MessageType type = obj.Type;
			// The type field has no default check, so it is written even for the value mapped to
			// 0.
			ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
			switch(type) {
				case MessageType.BroadcastAvailable: ProtoWriter.WriteInt32(0, writer); break;
				case MessageType.InitialStateEnd: ProtoWriter.WriteInt32(1, writer); break;
				case MessageType.AddAgent: ProtoWriter.WriteInt32(2, writer); break;
				case MessageType.AddTree: ProtoWriter.WriteInt32(3, writer); break;
				case MessageType.AddAgentTrees: ProtoWriter.WriteInt32(4, writer); break;
				case MessageType.UpdateTree: ProtoWriter.WriteInt32(5, writer); break;
				case MessageType.SetTreePlugged: ProtoWriter.WriteInt32(6, writer); break;
				case MessageType.TickTree: ProtoWriter.WriteInt32(7, writer); break;
				case MessageType.ResetTree: ProtoWriter.WriteInt32(8, writer); break;
				case MessageType.AddOverride: ProtoWriter.WriteInt32(9, writer); break;
				case MessageType.RemoveOverride: ProtoWriter.WriteInt32(10, writer); break;
				case MessageType.UpdateOverride: ProtoWriter.WriteInt32(11, writer); break;
				case MessageType.RemoveTree: ProtoWriter.WriteInt32(12, writer); break;
				case MessageType.RemoveAgent: ProtoWriter.WriteInt32(13, writer); break;
				case MessageType.AddBreakPoint: ProtoWriter.WriteInt32(14, writer); break;
				case MessageType.RemoveBreakPoint: ProtoWriter.WriteInt32(15, writer); break;
				case MessageType.UpdateBreakPoint: ProtoWriter.WriteInt32(16, writer); break;
				default: ProtoWriter.ThrowEnumException(writer, type); break;
			}
			// One token variable serves every payload because each StartSubItem is closed by its
			// EndSubItem before the next opens.
			SubItemToken token;
			BroadcastAvailable broadcastAvailable = obj.BroadcastAvailable;
			if(broadcastAvailable != null) {
				ProtoWriter.WriteFieldHeader(2, WireType.String, writer);
				token = ProtoWriter.StartSubItem(broadcastAvailable, writer);
				Write(broadcastAvailable, writer);
				ProtoWriter.EndSubItem(token, writer);
			}
			InitialStateEnd initialStateEnd = obj.InitialStateEnd;
			if(initialStateEnd != null) {
				ProtoWriter.WriteFieldHeader(3, WireType.String, writer);
				token = ProtoWriter.StartSubItem(initialStateEnd, writer);
				Write(initialStateEnd, writer);
				ProtoWriter.EndSubItem(token, writer);
			}
			AddAgent addAgent = obj.AddAgent;
			if(addAgent != null) {
				ProtoWriter.WriteFieldHeader(4, WireType.String, writer);
				token = ProtoWriter.StartSubItem(addAgent, writer);
				Write(addAgent, writer);
				ProtoWriter.EndSubItem(token, writer);
			}
			AddTree addTree = obj.AddTree;
			if(addTree != null) {
				ProtoWriter.WriteFieldHeader(5, WireType.String, writer);
				token = ProtoWriter.StartSubItem(addTree, writer);
				Write(addTree, writer);
				ProtoWriter.EndSubItem(token, writer);
			}
			AddAgentTrees addAgentTrees = obj.AddAgentTrees;
			if(addAgentTrees != null) {
				ProtoWriter.WriteFieldHeader(6, WireType.String, writer);
				token = ProtoWriter.StartSubItem(addAgentTrees, writer);
				Write(addAgentTrees, writer);
				ProtoWriter.EndSubItem(token, writer);
			}
			UpdateTree updateTree = obj.UpdateTree;
			if(updateTree != null) {
				ProtoWriter.WriteFieldHeader(7, WireType.String, writer);
				token = ProtoWriter.StartSubItem(updateTree, writer);
				Write(updateTree, writer);
				ProtoWriter.EndSubItem(token, writer);
			}
			SetTreePlugged setTreePlugged = obj.SetTreePlugged;
			if(setTreePlugged != null) {
				ProtoWriter.WriteFieldHeader(8, WireType.String, writer);
				token = ProtoWriter.StartSubItem(setTreePlugged, writer);
				Write(setTreePlugged, writer);
				ProtoWriter.EndSubItem(token, writer);
			}
			TickTree tickTree = obj.TickTree;
			if(tickTree != null) {
				ProtoWriter.WriteFieldHeader(9, WireType.String, writer);
				token = ProtoWriter.StartSubItem(tickTree, writer);
				Write(tickTree, writer);
				ProtoWriter.EndSubItem(token, writer);
			}
			ResetTree resetTree = obj.ResetTree;
			if(resetTree != null) {
				ProtoWriter.WriteFieldHeader(10, WireType.String, writer);
				token = ProtoWriter.StartSubItem(resetTree, writer);
				Write(resetTree, writer);
				ProtoWriter.EndSubItem(token, writer);
			}
			AddOverride addOverride = obj.AddOverride;
			if(addOverride != null) {
				ProtoWriter.WriteFieldHeader(11, WireType.String, writer);
				token = ProtoWriter.StartSubItem(addOverride, writer);
				Write(addOverride, writer);
				ProtoWriter.EndSubItem(token, writer);
			}
			RemoveOverride removeOverride = obj.RemoveOverride;
			if(removeOverride != null) {
				ProtoWriter.WriteFieldHeader(12, WireType.String, writer);
				token = ProtoWriter.StartSubItem(removeOverride, writer);
				Write(removeOverride, writer);
				ProtoWriter.EndSubItem(token, writer);
			}
			UpdateOverride updateOverride = obj.UpdateOverride;
			if(updateOverride != null) {
				ProtoWriter.WriteFieldHeader(13, WireType.String, writer);
				token = ProtoWriter.StartSubItem(updateOverride, writer);
				Write(updateOverride, writer);
				ProtoWriter.EndSubItem(token, writer);
			}
			RemoveTree removeTree = obj.RemoveTree;
			if(removeTree != null) {
				ProtoWriter.WriteFieldHeader(14, WireType.String, writer);
				token = ProtoWriter.StartSubItem(removeTree, writer);
				Write(removeTree, writer);
				ProtoWriter.EndSubItem(token, writer);
			}
			RemoveAgent removeAgent = obj.RemoveAgent;
			if(removeAgent != null) {
				ProtoWriter.WriteFieldHeader(15, WireType.String, writer);
				token = ProtoWriter.StartSubItem(removeAgent, writer);
				Write(removeAgent, writer);
				ProtoWriter.EndSubItem(token, writer);
			}
			AddBreakPoint addBreakPoint = obj.AddBreakPoint;
			if(addBreakPoint != null) {
				ProtoWriter.WriteFieldHeader(16, WireType.String, writer);
				token = ProtoWriter.StartSubItem(addBreakPoint, writer);
				Write(addBreakPoint, writer);
				ProtoWriter.EndSubItem(token, writer);
			}
			RemoveBreakPoint removeBreakPoint = obj.RemoveBreakPoint;
			if(removeBreakPoint != null) {
				ProtoWriter.WriteFieldHeader(17, WireType.String, writer);
				token = ProtoWriter.StartSubItem(removeBreakPoint, writer);
				Write(removeBreakPoint, writer);
				ProtoWriter.EndSubItem(token, writer);
			}
			UpdateBreakPoint updateBreakPoint = obj.UpdateBreakPoint;
			if(updateBreakPoint != null) {
				ProtoWriter.WriteFieldHeader(18, WireType.String, writer);
				token = ProtoWriter.StartSubItem(updateBreakPoint, writer);
				Write(updateBreakPoint, writer);
				ProtoWriter.EndSubItem(token, writer);
			}
			ProtoWriter.AppendExtensionData(obj, writer);
		}

		/// <summary>
		/// The numeric type is mapped back to MessageType and an unknown number throws. Each
		/// payload field merges into the existing payload of that kind through its Read, which
		/// creates one when absent, so a container may come back with several payloads set or with
		/// none. Unrecognised fields go to extension data.
		/// </summary>
		private static MessageContainer Read(MessageContainer obj, ProtoReader reader) {
			MessageType type = default(MessageType);
			int field;
			while((field = reader.ReadFieldHeader()) > 0) {
				if(obj == null) {
					obj = new MessageContainer();
					ProtoReader.NoteObject(obj, reader);
				}
				SubItemToken token;
				if(field == 1) {
					int value = reader.ReadInt32();
					switch(value) {
						case 0: type = MessageType.BroadcastAvailable; break;
						case 1: type = MessageType.InitialStateEnd; break;
						case 2: type = MessageType.AddAgent; break;
						case 3: type = MessageType.AddTree; break;
						case 4: type = MessageType.AddAgentTrees; break;
						case 5: type = MessageType.UpdateTree; break;
						case 6: type = MessageType.SetTreePlugged; break;
						case 7: type = MessageType.TickTree; break;
						case 8: type = MessageType.ResetTree; break;
						case 9: type = MessageType.AddOverride; break;
						case 10: type = MessageType.RemoveOverride; break;
						case 11: type = MessageType.UpdateOverride; break;
						case 12: type = MessageType.RemoveTree; break;
						case 13: type = MessageType.RemoveAgent; break;
						case 14: type = MessageType.AddBreakPoint; break;
						case 15: type = MessageType.RemoveBreakPoint; break;
						case 16: type = MessageType.UpdateBreakPoint; break;
						default: reader.ThrowEnumException(typeof(MessageType), value); break;
					}
					obj.Type = type;
				}
				else if(field == 2) {
					BroadcastAvailable current = obj.BroadcastAvailable;
					token = ProtoReader.StartSubItem(reader);
					BroadcastAvailable value = Read(current, reader);
					ProtoReader.EndSubItem(token, reader);
					// A payload is stored only when its Read returns an instance, which it does
					// even for an empty block.
					if(value != null) obj.BroadcastAvailable = value;
				}
				else if(field == 3) {
					InitialStateEnd current = obj.InitialStateEnd;
					token = ProtoReader.StartSubItem(reader);
					InitialStateEnd value = Read(current, reader);
					ProtoReader.EndSubItem(token, reader);
					if(value != null) obj.InitialStateEnd = value;
				}
				else if(field == 4) {
					AddAgent current = obj.AddAgent;
					token = ProtoReader.StartSubItem(reader);
					AddAgent value = Read(current, reader);
					ProtoReader.EndSubItem(token, reader);
					if(value != null) obj.AddAgent = value;
				}
				else if(field == 5) {
					AddTree current = obj.AddTree;
					token = ProtoReader.StartSubItem(reader);
					AddTree value = Read(current, reader);
					ProtoReader.EndSubItem(token, reader);
					if(value != null) obj.AddTree = value;
				}
				else if(field == 6) {
					AddAgentTrees current = obj.AddAgentTrees;
					token = ProtoReader.StartSubItem(reader);
					AddAgentTrees value = Read(current, reader);
					ProtoReader.EndSubItem(token, reader);
					if(value != null) obj.AddAgentTrees = value;
				}
				else if(field == 7) {
					UpdateTree current = obj.UpdateTree;
					token = ProtoReader.StartSubItem(reader);
					UpdateTree value = Read(current, reader);
					ProtoReader.EndSubItem(token, reader);
					if(value != null) obj.UpdateTree = value;
				}
				else if(field == 8) {
					SetTreePlugged current = obj.SetTreePlugged;
					token = ProtoReader.StartSubItem(reader);
					SetTreePlugged value = Read(current, reader);
					ProtoReader.EndSubItem(token, reader);
					if(value != null) obj.SetTreePlugged = value;
				}
				else if(field == 9) {
					TickTree current = obj.TickTree;
					token = ProtoReader.StartSubItem(reader);
					TickTree value = Read(current, reader);
					ProtoReader.EndSubItem(token, reader);
					if(value != null) obj.TickTree = value;
				}
				else if(field == 10) {
					ResetTree current = obj.ResetTree;
					token = ProtoReader.StartSubItem(reader);
					ResetTree value = Read(current, reader);
					ProtoReader.EndSubItem(token, reader);
					if(value != null) obj.ResetTree = value;
				}
				else if(field == 11) {
					AddOverride current = obj.AddOverride;
					token = ProtoReader.StartSubItem(reader);
					AddOverride value = Read(current, reader);
					ProtoReader.EndSubItem(token, reader);
					if(value != null) obj.AddOverride = value;
				}
				else if(field == 12) {
					RemoveOverride current = obj.RemoveOverride;
					token = ProtoReader.StartSubItem(reader);
					RemoveOverride value = Read(current, reader);
					ProtoReader.EndSubItem(token, reader);
					if(value != null) obj.RemoveOverride = value;
				}
				else if(field == 13) {
					UpdateOverride current = obj.UpdateOverride;
					token = ProtoReader.StartSubItem(reader);
					UpdateOverride value = Read(current, reader);
					ProtoReader.EndSubItem(token, reader);
					if(value != null) obj.UpdateOverride = value;
				}
				else if(field == 14) {
					RemoveTree current = obj.RemoveTree;
					token = ProtoReader.StartSubItem(reader);
					RemoveTree value = Read(current, reader);
					ProtoReader.EndSubItem(token, reader);
					if(value != null) obj.RemoveTree = value;
				}
				else if(field == 15) {
					RemoveAgent current = obj.RemoveAgent;
					token = ProtoReader.StartSubItem(reader);
					RemoveAgent value = Read(current, reader);
					ProtoReader.EndSubItem(token, reader);
					if(value != null) obj.RemoveAgent = value;
				}
				else if(field == 16) {
					AddBreakPoint current = obj.AddBreakPoint;
					token = ProtoReader.StartSubItem(reader);
					AddBreakPoint value = Read(current, reader);
					ProtoReader.EndSubItem(token, reader);
					if(value != null) obj.AddBreakPoint = value;
				}
				else if(field == 17) {
					RemoveBreakPoint current = obj.RemoveBreakPoint;
					token = ProtoReader.StartSubItem(reader);
					RemoveBreakPoint value = Read(current, reader);
					ProtoReader.EndSubItem(token, reader);
					if(value != null) obj.RemoveBreakPoint = value;
				}
				else if(field == 18) {
					UpdateBreakPoint current = obj.UpdateBreakPoint;
					token = ProtoReader.StartSubItem(reader);
					UpdateBreakPoint value = Read(current, reader);
					ProtoReader.EndSubItem(token, reader);
					if(value != null) obj.UpdateBreakPoint = value;
				}
				else {
					reader.AppendExtensionData(obj);
				}
			}
			if(obj == null) {
				obj = new MessageContainer();
				ProtoReader.NoteObject(obj, reader);
			}
			return obj;
		}

		/// <summary>
		/// The owning component is written by reference under key 12; the type enum as Context 0,
		/// String 1, Float 2, left out when it equals the default; the name when non-null.
		/// </summary>
		private static void Write(Parameter obj, ProtoWriter writer) {
			if(obj.GetType() != typeof(Parameter)) TypeModel.ThrowUnexpectedSubtype(typeof(Parameter), obj.GetType());
			Behave.NewAssets.Component component = obj.m_Component;
			if(component != null) {
				ProtoWriter.WriteFieldHeader(1, WireType.String, writer);
				BclHelpers.WriteNetObject(component, writer, 12, ReferenceOptions);
			}
			ParameterType type = obj.m_Type;
			if(type != default(ParameterType)) {
				ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer);
				switch(type) {
					case ParameterType.Context: ProtoWriter.WriteInt32(0, writer); break;
					case ParameterType.String: ProtoWriter.WriteInt32(1, writer); break;
					case ParameterType.Float: ProtoWriter.WriteInt32(2, writer); break;
					default: ProtoWriter.ThrowEnumException(writer, type); break;
				}
			}
			string name = obj.m_Name;
			if(name != null) {
				ProtoWriter.WriteFieldHeader(3, WireType.String, writer);
				ProtoWriter.WriteString(name, writer);
			}
		}

		/// <summary>
		/// Field 1 reads into the current component reference, field 2 maps the wire number back
		/// and throws on any other, field 3 sets the name.
		/// </summary>
		private static Parameter Read(Parameter obj, ProtoReader reader) {
			ParameterType type = default(ParameterType);
			int field;
			while((field = reader.ReadFieldHeader()) > 0) {
				if(obj == null) {
					obj = new Parameter();
					ProtoReader.NoteObject(obj, reader);
				}
				if(field == 1) {
					Behave.NewAssets.Component component = (Behave.NewAssets.Component)BclHelpers.ReadNetObject(obj.m_Component, reader, 12, typeof(Behave.NewAssets.Component), ReferenceOptions);
					if(component != null) obj.m_Component = component;
				}
				else if(field == 2) {
					int value = reader.ReadInt32();
					switch(value) {
						case 0: type = ParameterType.Context; break;
						case 1: type = ParameterType.String; break;
						case 2: type = ParameterType.Float; break;
						default: reader.ThrowEnumException(typeof(ParameterType), value); break;
					}
					obj.m_Type = type;
				}
				else if(field == 3) {
					string name = reader.ReadString();
					if(name != null) obj.m_Name = name;
				}
				else {
					reader.SkipField();
				}
			}
			if(obj == null) {
				obj = new Parameter();
				ProtoReader.NoteObject(obj, reader);
			}
			return obj;
		}

		/// <summary>
		/// The parameter is a tracked reference under key 25, so values and the component that owns
		/// the Parameter share one instance; a null string and 0f are left out.
		/// </summary>
		private static void Write(ParameterValue obj, ProtoWriter writer) {
			if(obj.GetType() != typeof(ParameterValue)) TypeModel.ThrowUnexpectedSubtype(typeof(ParameterValue), obj.GetType());
			Parameter parameter = obj.m_Parameter;
			if(parameter != null) {
				ProtoWriter.WriteFieldHeader(1, WireType.String, writer);
				BclHelpers.WriteNetObject(parameter, writer, 25, ReferenceOptions);
			}
			string stringValue = obj.m_StringValue;
			if(stringValue != null) {
				ProtoWriter.WriteFieldHeader(2, WireType.String, writer);
				ProtoWriter.WriteString(stringValue, writer);
			}
			float floatValue = obj.m_FloatValue;
			if(floatValue != 0f) {
				ProtoWriter.WriteFieldHeader(3, WireType.Fixed32, writer);
				ProtoWriter.WriteSingle(floatValue, writer);
			}
		}

		/// <summary>
		/// Fields 1 to 3 overwrite the matching members; other fields are skipped.
		/// </summary>
		private static ParameterValue Read(ParameterValue obj, ProtoReader reader) {
			int field;
			while((field = reader.ReadFieldHeader()) > 0) {
				if(obj == null) {
					obj = new ParameterValue();
					ProtoReader.NoteObject(obj, reader);
				}
				if(field == 1) {
					Parameter parameter = (Parameter)BclHelpers.ReadNetObject(obj.m_Parameter, reader, 25, typeof(Parameter), ReferenceOptions);
					if(parameter != null) obj.m_Parameter = parameter;
				}
				else if(field == 2) {
					string stringValue = reader.ReadString();
					if(stringValue != null) obj.m_StringValue = stringValue;
				}
				else if(field == 3) {
					obj.m_FloatValue = reader.ReadSingle();
				}
				else {
					reader.SkipField();
				}
			}
			if(obj == null) {
				obj = new ParameterValue();
				ProtoReader.NoteObject(obj, reader);
			}
			return obj;
		}

		/// <summary>
		/// Coordinates are fixed32 floats and a zero coordinate is left out, so (0, 5) writes only
		/// field 2 and reads back with X at the Point's constructed value.
		/// </summary>
		private static void Write(Point obj, ProtoWriter writer) {
			if(obj.GetType() != typeof(Point)) TypeModel.ThrowUnexpectedSubtype(typeof(Point), obj.GetType());
			float x = obj.m_X;
			if(x != 0f) {
				ProtoWriter.WriteFieldHeader(1, WireType.Fixed32, writer);
				ProtoWriter.WriteSingle(x, writer);
			}
			float y = obj.m_Y;
			if(y != 0f) {
				ProtoWriter.WriteFieldHeader(2, WireType.Fixed32, writer);
				ProtoWriter.WriteSingle(y, writer);
			}
		}

		/// <summary>
		/// Fields 1 and 2 set X and Y; others are skipped.
		/// </summary>
		private static Point Read(Point obj, ProtoReader reader) {
			int field;
			while((field = reader.ReadFieldHeader()) > 0) {
				if(obj == null) {
					obj = new Point();
					ProtoReader.NoteObject(obj, reader);
				}
				if(field == 1) obj.m_X = reader.ReadSingle();
				else if(field == 2) obj.m_Y = reader.ReadSingle();
				else reader.SkipField();
			}
			if(obj == null) {
				obj = new Point();
				ProtoReader.NoteObject(obj, reader);
			}
			return obj;
		}

		/// <summary>
		/// ID is always written, followed by preserved extension data.
		/// </summary>
		private static void Write(RemoveAgent obj, ProtoWriter writer) {
			if(obj.GetType() != typeof(RemoveAgent)) TypeModel.ThrowUnexpectedSubtype(typeof(RemoveAgent), obj.GetType());
			ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
			ProtoWriter.WriteInt32(obj.ID, writer);
			ProtoWriter.AppendExtensionData(obj, writer);
		}

		/// <summary>
		/// Field 1 sets ID; anything else is kept as extension data.
		/// </summary>
		private static RemoveAgent Read(RemoveAgent obj, ProtoReader reader) {
			int field;
			while((field = reader.ReadFieldHeader()) > 0) {
				if(obj == null) {
					obj = new RemoveAgent();
					ProtoReader.NoteObject(obj, reader);
				}
				if(field == 1) obj.ID = reader.ReadInt32();
				else reader.AppendExtensionData(obj);
			}
			if(obj == null) {
				obj = new RemoveAgent();
				ProtoReader.NoteObject(obj, reader);
			}
			return obj;
		}

		/// <summary>
		/// Both IDs are always written, as in AddBreakPoint.
		/// </summary>
		private static void Write(RemoveBreakPoint obj, ProtoWriter writer) {
			if(obj.GetType() != typeof(RemoveBreakPoint)) TypeModel.ThrowUnexpectedSubtype(typeof(RemoveBreakPoint), obj.GetType());
			ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
			ProtoWriter.WriteInt32(obj.TreeID, writer);
			ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer);
			ProtoWriter.WriteInt32(obj.ComponentID, writer);
			ProtoWriter.AppendExtensionData(obj, writer);
		}

		private static RemoveBreakPoint Read(RemoveBreakPoint obj, ProtoReader reader) {
			int field;
			while((field = reader.ReadFieldHeader()) > 0) {
				if(obj == null) {
					obj = new RemoveBreakPoint();
					ProtoReader.NoteObject(obj, reader);
				}
				if(field == 1) obj.TreeID = reader.ReadInt32();
				else if(field == 2) obj.ComponentID = reader.ReadInt32();
				else reader.AppendExtensionData(obj);
			}
			if(obj == null) {
				obj = new RemoveBreakPoint();
				ProtoReader.NoteObject(obj, reader);
			}
			return obj;
		}

		/// <summary>
		/// TreeID is always written; Name only when non-null.
		/// </summary>
		private static void Write(RemoveOverride obj, ProtoWriter writer) {
			if(obj.GetType() != typeof(RemoveOverride)) TypeModel.ThrowUnexpectedSubtype(typeof(RemoveOverride), obj.GetType());
			ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
			ProtoWriter.WriteInt32(obj.TreeID, writer);
			string name = obj.Name;
			if(name != null) {
				ProtoWriter.WriteFieldHeader(2, WireType.String, writer);
				ProtoWriter.WriteString(name, writer);
			}
			ProtoWriter.AppendExtensionData(obj, writer);
		}

		private static RemoveOverride Read(RemoveOverride obj, ProtoReader reader) {
			int field;
			while((field = reader.ReadFieldHeader()) > 0) {
				if(obj == null) {
					obj = new RemoveOverride();
					ProtoReader.NoteObject(obj, reader);
				}
				if(field == 1) {
					obj.TreeID = reader.ReadInt32();
				}
				else if(field == 2) {
					string name = reader.ReadString();
					if(name != null) obj.Name = name;
				}
				else {
					reader.AppendExtensionData(obj);
				}
			}
			if(obj == null) {
				obj = new RemoveOverride();
				ProtoReader.NoteObject(obj, reader);
			}
			return obj;
		}

		/// <summary>
		/// ID is always written, followed by preserved extension data.
		/// </summary>
		private static void Write(RemoveTree obj, ProtoWriter writer) {
			if(obj.GetType() != typeof(RemoveTree)) TypeModel.ThrowUnexpectedSubtype(typeof(RemoveTree), obj.GetType());
			ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
			ProtoWriter.WriteInt32(obj.ID, writer);
			ProtoWriter.AppendExtensionData(obj, writer);
		}

		private static RemoveTree Read(RemoveTree obj, ProtoReader reader) {
			int field;
			while((field = reader.ReadFieldHeader()) > 0) {
				if(obj == null) {
					obj = new RemoveTree();
					ProtoReader.NoteObject(obj, reader);
				}
				if(field == 1) obj.ID = reader.ReadInt32();
				else reader.AppendExtensionData(obj);
			}
			if(obj == null) {
				obj = new RemoveTree();
				ProtoReader.NoteObject(obj, reader);
			}
			return obj;
		}

		/// <summary>
		/// ID is always written, followed by preserved extension data.
		/// </summary>
		private static void Write(ResetTree obj, ProtoWriter writer) {
			if(obj.GetType() != typeof(ResetTree)) TypeModel.ThrowUnexpectedSubtype(typeof(ResetTree), obj.GetType());
			ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
			ProtoWriter.WriteInt32(obj.ID, writer);
			ProtoWriter.AppendExtensionData(obj, writer);
		}

		private static ResetTree Read(ResetTree obj, ProtoReader reader) {
			int field;
			while((field = reader.ReadFieldHeader()) > 0) {
				if(obj == null) {
					obj = new ResetTree();
					ProtoReader.NoteObject(obj, reader);
				}
				if(field == 1) obj.ID = reader.ReadInt32();
				else reader.AppendExtensionData(obj);
			}
			if(obj == null) {
				obj = new ResetTree();
				ProtoReader.NoteObject(obj, reader);
			}
			return obj;
		}

		/// <summary>
		/// ID and Plugged are always written, so a false Plugged is still sent.
		/// </summary>
		private static void Write(SetTreePlugged obj, ProtoWriter writer) {
			if(obj.GetType() != typeof(SetTreePlugged)) TypeModel.ThrowUnexpectedSubtype(typeof(SetTreePlugged), obj.GetType());
			ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
			ProtoWriter.WriteInt32(obj.ID, writer);
			ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer);
			ProtoWriter.WriteBoolean(obj.Plugged, writer);
			ProtoWriter.AppendExtensionData(obj, writer);
		}

		private static SetTreePlugged Read(SetTreePlugged obj, ProtoReader reader) {
			int field;
			while((field = reader.ReadFieldHeader()) > 0) {
				if(obj == null) {
					obj = new SetTreePlugged();
					ProtoReader.NoteObject(obj, reader);
				}
				if(field == 1) obj.ID = reader.ReadInt32();
				else if(field == 2) obj.Plugged = reader.ReadBoolean();
				else reader.AppendExtensionData(obj);
			}
			if(obj == null) {
				obj = new SetTreePlugged();
				ProtoReader.NoteObject(obj, reader);
			}
			return obj;
		}

		/// <summary>
		/// ID is always written, followed by preserved extension data.
		/// </summary>
		private static void Write(TickTree obj, ProtoWriter writer) {
			if(obj.GetType() != typeof(TickTree)) TypeModel.ThrowUnexpectedSubtype(typeof(TickTree), obj.GetType());
			ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
			ProtoWriter.WriteInt32(obj.ID, writer);
			ProtoWriter.AppendExtensionData(obj, writer);
		}

		private static TickTree Read(TickTree obj, ProtoReader reader) {
			int field;
			while((field = reader.ReadFieldHeader()) > 0) {
				if(obj == null) {
					obj = new TickTree();
					ProtoReader.NoteObject(obj, reader);
				}
				if(field == 1) obj.ID = reader.ReadInt32();
				else reader.AppendExtensionData(obj);
			}
			if(obj == null) {
				obj = new TickTree();
				ProtoReader.NoteObject(obj, reader);
			}
			return obj;
		}

		/// <summary>
		/// Same hook bracketing as Library. The library, components and base connection are tracked
		/// references under keys 23, 12 and 20, so the web of components and connections pointing
		/// at each other is stored once. A zero frequency and null name or comment are left out.
		/// </summary>
		private static void Write(Tree obj, ProtoWriter writer) {
			obj.OnPreSerialization();
			if(obj.GetType() != typeof(Tree)) TypeModel.ThrowUnexpectedSubtype(typeof(Tree), obj.GetType());
			Library library = obj.m_Library;
			if(library != null) {
				ProtoWriter.WriteFieldHeader(1, WireType.String, writer);
				BclHelpers.WriteNetObject(library, writer, 23, ReferenceOptions);
			}
			string name = obj.m_Name;
			if(name != null) {
				ProtoWriter.WriteFieldHeader(2, WireType.String, writer);
				ProtoWriter.WriteString(name, writer);
			}
			List<Behave.NewAssets.Component> components = obj.m_Components;
			if(components != null) {
				// Each component enters through key 12, so a component already written from a
				// connection or parameter is emitted here only as a reference id.
				foreach(Behave.NewAssets.Component component in components) {
					ProtoWriter.WriteFieldHeader(3, WireType.String, writer);
					BclHelpers.WriteNetObject(component, writer, 12, ReferenceOptions);
				}
			}
			Connection baseConnection = obj.m_BaseConnection;
			if(baseConnection != null) {
				ProtoWriter.WriteFieldHeader(4, WireType.String, writer);
				BclHelpers.WriteNetObject(baseConnection, writer, 20, ReferenceOptions);
			}
			float frequency = obj.m_Frequency;
			if(frequency != 0f) {
				ProtoWriter.WriteFieldHeader(5, WireType.Fixed32, writer);
				ProtoWriter.WriteSingle(frequency, writer);
			}
			string comment = obj.m_Comment;
			if(comment != null) {
				ProtoWriter.WriteFieldHeader(6, WireType.String, writer);
				ProtoWriter.WriteString(comment, writer);
			}
			obj.OnPostSerialisation();
		}

		/// <summary>
		/// Field 3 appends components to the existing list or to a new one; other single fields
		/// merge into or overwrite the current members.
		/// </summary>
		private static Tree Read(Tree obj, ProtoReader reader) {
			int field;
			while((field = reader.ReadFieldHeader()) > 0) {
				if(obj == null) {
					obj = new Tree();
					ProtoReader.NoteObject(obj, reader);
				}
				if(field == 1) {
					Library library = (Library)BclHelpers.ReadNetObject(obj.m_Library, reader, 23, typeof(Library), ReferenceOptions);
					if(library != null) obj.m_Library = library;
				}
				else if(field == 2) {
					string name = reader.ReadString();
					if(name != null) obj.m_Name = name;
				}
				else if(field == 3) {
					List<Behave.NewAssets.Component> list = obj.m_Components;
					List<Behave.NewAssets.Component> original = list;
					if(list == null)
						list = new List<Behave.NewAssets.Component>();
					int fieldNumber = reader.FieldNumber;
					do
						list.Add((Behave.NewAssets.Component)BclHelpers.ReadNetObject(null, reader, 12, typeof(Behave.NewAssets.Component), ReferenceOptions));
					while(reader.TryReadFieldHeader(fieldNumber));
					if(original != list) obj.m_Components = list;
				}
				else if(field == 4) {
					Connection baseConnection = (Connection)BclHelpers.ReadNetObject(obj.m_BaseConnection, reader, 20, typeof(Connection), ReferenceOptions);
					if(baseConnection != null) obj.m_BaseConnection = baseConnection;
				}
				else if(field == 5) {
					obj.m_Frequency = reader.ReadSingle();
				}
				else if(field == 6) {
					string comment = reader.ReadString();
					if(comment != null) obj.m_Comment = comment;
				}
				else {
					reader.SkipField();
				}
			}
			if(obj == null) {
				obj = new Tree();
				ProtoReader.NoteObject(obj, reader);
			}
			// OnDeserialized runs after the whole tree, with every component read through key 12,
			// is complete, even for an empty message.
			obj.OnDeserialized();
			return obj;
		}

		/// <summary>
		/// TreeID, ComponentID and Enabled are always written, so a false Enabled is still sent.
		/// </summary>
		private static void Write(UpdateBreakPoint obj, ProtoWriter writer) {
			if(obj.GetType() != typeof(UpdateBreakPoint)) TypeModel.ThrowUnexpectedSubtype(typeof(UpdateBreakPoint), obj.GetType());
			ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
			ProtoWriter.WriteInt32(obj.TreeID, writer);
			ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer);
			ProtoWriter.WriteInt32(obj.ComponentID, writer);
			ProtoWriter.WriteFieldHeader(3, WireType.Variant, writer);
			ProtoWriter.WriteBoolean(obj.Enabled, writer);
			ProtoWriter.AppendExtensionData(obj, writer);
		}

		private static UpdateBreakPoint Read(UpdateBreakPoint obj, ProtoReader reader) {
			int field;
			while((field = reader.ReadFieldHeader()) > 0) {
				if(obj == null) {
					obj = new UpdateBreakPoint();
					ProtoReader.NoteObject(obj, reader);
				}
				if(field == 1) obj.TreeID = reader.ReadInt32();
				else if(field == 2) obj.ComponentID = reader.ReadInt32();
				else if(field == 3) obj.Enabled = reader.ReadBoolean();
				else reader.AppendExtensionData(obj);
			}
			if(obj == null) {
				obj = new UpdateBreakPoint();
				ProtoReader.NoteObject(obj, reader);
			}
			return obj;
		}

		/// <summary>
		/// Same layout as AddOverride: TreeID, Value and Enabled always, Name only when non-null.
		/// </summary>
		private static void Write(UpdateOverride obj, ProtoWriter writer) {
			if(obj.GetType() != typeof(UpdateOverride)) TypeModel.ThrowUnexpectedSubtype(typeof(UpdateOverride), obj.GetType());
			ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
			ProtoWriter.WriteInt32(obj.TreeID, writer);
			string name = obj.Name;
			if(name != null) {
				ProtoWriter.WriteFieldHeader(2, WireType.String, writer);
				ProtoWriter.WriteString(name, writer);
			}
			ProtoWriter.WriteFieldHeader(3, WireType.Variant, writer);
			ProtoWriter.WriteInt32(obj.Value, writer);
			ProtoWriter.WriteFieldHeader(4, WireType.Variant, writer);
			ProtoWriter.WriteBoolean(obj.Enabled, writer);
			ProtoWriter.AppendExtensionData(obj, writer);
		}

		private static UpdateOverride Read(UpdateOverride obj, ProtoReader reader) {
			int field;
			while((field = reader.ReadFieldHeader()) > 0) {
				if(obj == null) {
					obj = new UpdateOverride();
					ProtoReader.NoteObject(obj, reader);
				}
				if(field == 1) {
					obj.TreeID = reader.ReadInt32();
				}
				else if(field == 2) {
					string name = reader.ReadString();
					if(name != null) obj.Name = name;
				}
				else if(field == 3) {
					obj.Value = reader.ReadInt32();
				}
				else if(field == 4) {
					obj.Enabled = reader.ReadBoolean();
				}
				else {
					reader.AppendExtensionData(obj);
				}
			}
			if(obj == null) {
				obj = new UpdateOverride();
				ProtoReader.NoteObject(obj, reader);
			}
			return obj;
		}

		/// <summary>
		/// Recursive: a non-null SubtreeUpdate is written as a nested UpdateTree under field 4,
		/// which can hold another in turn, so nesting depth follows the chain of subtree updates.
		/// ID, ActiveComponentID and Plugged are always written.
		/// </summary>
		private static void Write(UpdateTree obj, ProtoWriter writer) {
			if(obj.GetType() != typeof(UpdateTree)) TypeModel.ThrowUnexpectedSubtype(typeof(UpdateTree), obj.GetType());
			ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
			ProtoWriter.WriteInt32(obj.ID, writer);
			ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer);
			ProtoWriter.WriteInt32(obj.ActiveComponentID, writer);
			ProtoWriter.WriteFieldHeader(3, WireType.Variant, writer);
			ProtoWriter.WriteBoolean(obj.Plugged, writer);
			UpdateTree subtreeUpdate = obj.SubtreeUpdate;
			if(subtreeUpdate != null) {
				ProtoWriter.WriteFieldHeader(4, WireType.String, writer);
				SubItemToken token = ProtoWriter.StartSubItem(subtreeUpdate, writer);
				Write(subtreeUpdate, writer);
				ProtoWriter.EndSubItem(token, writer);
			}
			ProtoWriter.AppendExtensionData(obj, writer);
		}

		/// <summary>
		/// Field 4 recurses into Read(UpdateTree), merging into the existing SubtreeUpdate when
		/// there is one.
		/// </summary>
		private static UpdateTree Read(UpdateTree obj, ProtoReader reader) {
			int field;
			while((field = reader.ReadFieldHeader()) > 0) {
				if(obj == null) {
					obj = new UpdateTree();
					ProtoReader.NoteObject(obj, reader);
				}
				if(field == 1) {
					obj.ID = reader.ReadInt32();
				}
				else if(field == 2) {
					obj.ActiveComponentID = reader.ReadInt32();
				}
				else if(field == 3) {
					obj.Plugged = reader.ReadBoolean();
				}
				else if(field == 4) {
					UpdateTree current = obj.SubtreeUpdate;
					SubItemToken token = ProtoReader.StartSubItem(reader);
					UpdateTree subtreeUpdate = Read(current, reader);
					ProtoReader.EndSubItem(token, reader);
					if(subtreeUpdate != null) obj.SubtreeUpdate = subtreeUpdate;
				}
				else {
					reader.AppendExtensionData(obj);
				}
			}
			if(obj == null) {
				obj = new UpdateTree();
				ProtoReader.NoteObject(obj, reader);
			}
			return obj;
		}

		/// <summary>
		/// A version of 0 is not written, so an empty message reads back as a new VersionContainer
		/// with its constructed version.
		/// </summary>
		private static void Write(VersionContainer obj, ProtoWriter writer) {
			if(obj.GetType() != typeof(VersionContainer)) TypeModel.ThrowUnexpectedSubtype(typeof(VersionContainer), obj.GetType());
			int version = obj.m_Version;
			if(version != 0) {
				ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
				ProtoWriter.WriteInt32(version, writer);
			}
		}

		private static VersionContainer Read(VersionContainer obj, ProtoReader reader) {
			int field;
			while((field = reader.ReadFieldHeader()) > 0) {
				if(obj == null) {
					obj = new VersionContainer();
					ProtoReader.NoteObject(obj, reader);
				}
				if(field == 1) obj.m_Version = reader.ReadInt32();
				else reader.SkipField();
			}
			if(obj == null) {
				obj = new VersionContainer();
				ProtoReader.NoteObject(obj, reader);
			}
			return obj;
		}

		/// <summary>
		/// Writes the enum as field 1 of its own message using One as 1 and All as 2; any other
		/// value throws.
		/// </summary>
		private static void Write(ComponentCompletionType obj, ProtoWriter writer) {
			ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
			switch(obj) {
				case ComponentCompletionType.One: ProtoWriter.WriteInt32(1, writer); break;
				case ComponentCompletionType.All: ProtoWriter.WriteInt32(2, writer); break;
				default: ProtoWriter.ThrowEnumException(writer, obj); break;
			}
		}

		/// <summary>
		/// The obj argument is not used; the value is read as a bare int without a field header and
		/// mapped back, and an unknown number throws.
		/// </summary>
		private static ComponentCompletionType Read(ComponentCompletionType obj, ProtoReader reader) {
			ComponentCompletionType result = default(ComponentCompletionType);
			int value = reader.ReadInt32();
			switch(value) {
				case 1: result = ComponentCompletionType.One; break;
				case 2: result = ComponentCompletionType.All; break;
				default: reader.ThrowEnumException(typeof(ComponentCompletionType), value); break;
			}
			return result;
		}

		/// <summary>
		/// Writes the enum as field 1 using Success 0, Failure 1, SuccessOrFailure 2; any other
		/// value throws.
		/// </summary>
		private static void Write(ChildCompletionType obj, ProtoWriter writer) {
			ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
			switch(obj) {
				case ChildCompletionType.Success: ProtoWriter.WriteInt32(0, writer); break;
				case ChildCompletionType.Failure: ProtoWriter.WriteInt32(1, writer); break;
				case ChildCompletionType.SuccessOrFailure: ProtoWriter.WriteInt32(2, writer); break;
				default: ProtoWriter.ThrowEnumException(writer, obj); break;
			}
		}

		/// <summary>
		/// Reads a bare int without a field header and maps it back with the same table; the obj
		/// argument is not used.
		/// </summary>
		private static ChildCompletionType Read(ChildCompletionType obj, ProtoReader reader) {
			ChildCompletionType result = default(ChildCompletionType);
			int value = reader.ReadInt32();
			switch(value) {
				case 0: result = ChildCompletionType.Success; break;
				case 1: result = ChildCompletionType.Failure; break;
				case 2: result = ChildCompletionType.SuccessOrFailure; break;
				default: reader.ThrowEnumException(typeof(ChildCompletionType), value); break;
			}
			return result;
		}

		/// <summary>
		/// Writes the enum as field 1 with the same 0 to 16 table as MessageContainer; any other
		/// value throws.
		/// </summary>
		private static void Write(MessageType obj, ProtoWriter writer) {
			ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
			switch(obj) {
				case MessageType.BroadcastAvailable: ProtoWriter.WriteInt32(0, writer); break;
				case MessageType.InitialStateEnd: ProtoWriter.WriteInt32(1, writer); break;
				case MessageType.AddAgent: ProtoWriter.WriteInt32(2, writer); break;
				case MessageType.AddTree: ProtoWriter.WriteInt32(3, writer); break;
				case MessageType.AddAgentTrees: ProtoWriter.WriteInt32(4, writer); break;
				case MessageType.UpdateTree: ProtoWriter.WriteInt32(5, writer); break;
				case MessageType.SetTreePlugged: ProtoWriter.WriteInt32(6, writer); break;
				case MessageType.TickTree: ProtoWriter.WriteInt32(7, writer); break;
				case MessageType.ResetTree: ProtoWriter.WriteInt32(8, writer); break;
				case MessageType.AddOverride: ProtoWriter.WriteInt32(9, writer); break;
				case MessageType.RemoveOverride: ProtoWriter.WriteInt32(10, writer); break;
				case MessageType.UpdateOverride: ProtoWriter.WriteInt32(11, writer); break;
				case MessageType.RemoveTree: ProtoWriter.WriteInt32(12, writer); break;
				case MessageType.RemoveAgent: ProtoWriter.WriteInt32(13, writer); break;
				case MessageType.AddBreakPoint: ProtoWriter.WriteInt32(14, writer); break;
				case MessageType.RemoveBreakPoint: ProtoWriter.WriteInt32(15, writer); break;
				case MessageType.UpdateBreakPoint: ProtoWriter.WriteInt32(16, writer); break;
				default: ProtoWriter.ThrowEnumException(writer, obj); break;
			}
		}

		/// <summary>
		/// Reads a bare int and maps it back with the 0 to 16 table, throwing on anything else; the
		/// obj argument is not used.
		/// </summary>
		private static MessageType Read(MessageType obj, ProtoReader reader) {
			MessageType result = default(MessageType);
			int value = reader.ReadInt32();
			switch(value) {
				case 0: result = MessageType.BroadcastAvailable; break;
				case 1: result = MessageType.InitialStateEnd; break;
				case 2: result = MessageType.AddAgent; break;
				case 3: result = MessageType.AddTree; break;
				case 4: result = MessageType.AddAgentTrees; break;
				case 5: result = MessageType.UpdateTree; break;
				case 6: result = MessageType.SetTreePlugged; break;
				case 7: result = MessageType.TickTree; break;
				case 8: result = MessageType.ResetTree; break;
				case 9: result = MessageType.AddOverride; break;
				case 10: result = MessageType.RemoveOverride; break;
				case 11: result = MessageType.UpdateOverride; break;
				case 12: result = MessageType.RemoveTree; break;
				case 13: result = MessageType.RemoveAgent; break;
				case 14: result = MessageType.AddBreakPoint; break;
				case 15: result = MessageType.RemoveBreakPoint; break;
				case 16: result = MessageType.UpdateBreakPoint; break;
				default: reader.ThrowEnumException(typeof(MessageType), value); break;
			}
			return result;
		}

		/// <summary>
		/// Writes the enum as field 1 using Context 0, String 1, Float 2; any other value throws.
		/// </summary>
		private static void Write(ParameterType obj, ProtoWriter writer) {
			ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
			switch(obj) {
				case ParameterType.Context: ProtoWriter.WriteInt32(0, writer); break;
				case ParameterType.String: ProtoWriter.WriteInt32(1, writer); break;
				case ParameterType.Float: ProtoWriter.WriteInt32(2, writer); break;
				default: ProtoWriter.ThrowEnumException(writer, obj); break;
			}
		}

		/// <summary>
		/// Reads a bare int and maps 0, 1 and 2 back; any other number throws and the obj argument
		/// is not used.
		/// </summary>
		private static ParameterType Read(ParameterType obj, ProtoReader reader) {
			ParameterType result = default(ParameterType);
			int value = reader.ReadInt32();
			switch(value) {
				case 0: result = ParameterType.Context; break;
				case 1: result = ParameterType.String; break;
				case 2: result = ParameterType.Float; break;
				default: reader.ThrowEnumException(typeof(ParameterType), value); break;
			}
			return result;
		}
	#pragma warning restore CS1591

		/// <summary>
		/// Lookup table for resolving the index at which a specific Type is recorded in the model.
		/// </summary>
		/// <param name="type">The type for which the key is required</param>
		protected override int GetKeyImpl(System.Type type) {
			int key;
			// Any type not in the table gets -1, marking it as outside this model.
			if(knownTypes.TryGetValue(type, out key))
				return key;
			return -1;
		}

		/// <summary>
		/// Invokes the serializer for the data model.
		/// </summary>
		/// <param name="key">The index of the type being serialized, as returned by GetKeyImpl.</param>
		/// <param name="value">The object to be serialized.</param>
		/// <param name="writer">The destination for the serialized output.</param>
		protected override void Serialize(int key, object value, ProtoWriter writer) {
			// The cast selects the Write overload by static type. Node-hierarchy objects arrive
			// under key 12 because GetKeyImpl gives all of them that key; a key with no case
			// writes nothing.
			switch(key) {
				case 0: Write((Action)value, writer); break;
				case 1: Write((Behave.NewAssets.Component)value, writer); break;
				case 2: Write((OutputComponent)value, writer); break;
				case 3: Write((DecoratorComponent)value, writer); break;
				case 4: Write((Repeater)value, writer); break;
				case 5: Write((Interrupter)value, writer); break;
				case 6: Write((Decorator)value, writer); break;
				case 7: Write((Parallel)value, writer); break;
				case 8: Write((Sequence)value, writer); break;
				case 9: Write((Selector)value, writer); break;
				case 10: Write((PrioritySelector)value, writer); break;
				case 11: Write((Reference)value, writer); break;
				case 12: Write((Behave.NewAssets.Node)value, writer); break;
				case 13: Write((AddAgent)value, writer); break;
				case 14: Write((AddAgentTrees)value, writer); break;
				case 15: Write((AddBreakPoint)value, writer); break;
				case 16: Write((AddOverride)value, writer); break;
				case 17: Write((AddTree)value, writer); break;
				case 18: Write((AgentBlueprint)value, writer); break;
				case 19: Write((BroadcastAvailable)value, writer); break;
				case 20: Write((Connection)value, writer); break;
				case 21: Write((DebuggerSettings)value, writer); break;
				case 22: Write((InitialStateEnd)value, writer); break;
				case 23: Write((Library)value, writer); break;
				case 24: Write((MessageContainer)value, writer); break;
				case 25: Write((Parameter)value, writer); break;
				case 26: Write((ParameterValue)value, writer); break;
				case 27: Write((Point)value, writer); break;
				case 28: Write((RemoveAgent)value, writer); break;
				case 29: Write((RemoveBreakPoint)value, writer); break;
				case 30: Write((RemoveOverride)value, writer); break;
				case 31: Write((RemoveTree)value, writer); break;
				case 32: Write((ResetTree)value, writer); break;
				case 33: Write((SetTreePlugged)value, writer); break;
				case 34: Write((TickTree)value, writer); break;
				case 35: Write((Tree)value, writer); break;
				case 36: Write((UpdateBreakPoint)value, writer); break;
				case 37: Write((UpdateOverride)value, writer); break;
				case 38: Write((UpdateTree)value, writer); break;
				case 39: Write((VersionContainer)value, writer); break;
				case 40: Write((ComponentCompletionType)value, writer); break;
				case 41: Write((ChildCompletionType)value, writer); break;
				case 42: Write((MessageType)value, writer); break;
				case 43: Write((ParameterType)value, writer); break;
			}
		}

		/// <summary>
		/// Invokes the deserializer for the data model.
		/// </summary>
		/// <param name="key">The index of the type having to be deserialized, as returned by GetKeyImpl.</param>
		/// <param name="value">The object to be deserialized, or null if not available/required.</param>
		/// <param name="reader">The source of the object to be deserialized.</param>
		protected override object Deserialize(int key, object value, ProtoReader reader) {
			// value is the instance to merge into, or null, in which case each Read creates and
			// registers its own. Keys 40 to 43 go through the helper methods because unboxing a
			// null object into an enum would throw.
			switch(key) {
				case 0: return Read((Action)value, reader);
				case 1: return Read((Behave.NewAssets.Component)value, reader);
				case 2: return Read((OutputComponent)value, reader);
				case 3: return Read((DecoratorComponent)value, reader);
				case 4: return Read((Repeater)value, reader);
				case 5: return Read((Interrupter)value, reader);
				case 6: return Read((Decorator)value, reader);
				case 7: return Read((Parallel)value, reader);
				case 8: return Read((Sequence)value, reader);
				case 9: return Read((Selector)value, reader);
				case 10: return Read((PrioritySelector)value, reader);
				case 11: return Read((Reference)value, reader);
				case 12: return Read((Behave.NewAssets.Node)value, reader);
				case 13: return Read((AddAgent)value, reader);
				case 14: return Read((AddAgentTrees)value, reader);
				case 15: return Read((AddBreakPoint)value, reader);
				case 16: return Read((AddOverride)value, reader);
				case 17: return Read((AddTree)value, reader);
				case 18: return Read((AgentBlueprint)value, reader);
				case 19: return Read((BroadcastAvailable)value, reader);
				case 20: return Read((Connection)value, reader);
				case 21: return Read((DebuggerSettings)value, reader);
				case 22: return Read((InitialStateEnd)value, reader);
				case 23: return Read((Library)value, reader);
				case 24: return Read((MessageContainer)value, reader);
				case 25: return Read((Parameter)value, reader);
				case 26: return Read((ParameterValue)value, reader);
				case 27: return Read((Point)value, reader);
				case 28: return Read((RemoveAgent)value, reader);
				case 29: return Read((RemoveBreakPoint)value, reader);
				case 30: return Read((RemoveOverride)value, reader);
				case 31: return Read((RemoveTree)value, reader);
				case 32: return Read((ResetTree)value, reader);
				case 33: return Read((SetTreePlugged)value, reader);
				case 34: return Read((TickTree)value, reader);
				case 35: return Read((Tree)value, reader);
				case 36: return Read((UpdateBreakPoint)value, reader);
				case 37: return Read((UpdateOverride)value, reader);
				case 38: return Read((UpdateTree)value, reader);
				case 39: return Read((VersionContainer)value, reader);
				case 40: return ReadComponentCompletionType(value, reader);
				case 41: return ReadChildCompletionType(value, reader);
				case 42: return ReadMessageType(value, reader);
				case 43: return ReadParameterType(value, reader);
				// A key with no case yields null.
				default: return null;
			}
		}

		/// <summary>
		/// Unboxes a supplied value or starts from the enum default when value is null, then
		/// returns the boxed result of Read.
		/// </summary>
		internal static object ReadComponentCompletionType(object value, ProtoReader reader) {
			if(value != null) {
				return Read((ComponentCompletionType)value, reader);
			}
			ComponentCompletionType initial = default(ComponentCompletionType);
			return Read(initial, reader);
		}

		/// <summary>
		/// Same null handling as ReadComponentCompletionType, for the child-completion enum.
		/// </summary>
		internal static object ReadChildCompletionType(object value, ProtoReader reader) {
			if(value != null) {
				return Read((ChildCompletionType)value, reader);
			}
			ChildCompletionType initial = default(ChildCompletionType);
			return Read(initial, reader);
		}

		/// <summary>
		/// Same null handling as ReadComponentCompletionType, for the message-type enum.
		/// </summary>
		internal static object ReadMessageType(object value, ProtoReader reader) {
			if(value != null) {
				return Read((MessageType)value, reader);
			}
			MessageType initial = default(MessageType);
			return Read(initial, reader);
		}

		/// <summary>
		/// Same null handling as ReadComponentCompletionType, for the parameter-type enum.
		/// </summary>
		internal static object ReadParameterType(object value, ProtoReader reader) {
			if(value != null) {
				return Read((ParameterType)value, reader);
			}
			ParameterType initial = default(ParameterType);
			return Read(initial, reader);
		}
	}
}
