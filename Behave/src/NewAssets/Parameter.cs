/*
 * Named parameter attached to a component, whose type says which value of the component it stands
 * for: a context string on any component, or a string or float argument on Action components. The
 * Type setter refuses a type that another parameter of the same component already has, and refuses
 * non-Context types on components that are not Actions. Both constructors choose a type, then
 * register the parameter with its component through Add. DefaultString and DefaultFloat read and
 * write the component's value that matches the type.
 */
using System;
using System.Linq;
using ProtoBuf;

namespace Behave.NewAssets {
	[ProtoContract(Name=@"Parameter")]
	internal class Parameter : Behave.NewAssets.Asset {
		[ProtoMember(1, AsReference=true, Name=@"Component")]
		internal Behave.NewAssets.Component m_Component;

		[ProtoMember(2, Name=@"Type")]
		internal ParameterType m_Type;

		[ProtoMember(3, Name=@"Name")]
		internal System.String m_Name = System.String.Empty;

		
		internal Parameter() {
		}

		
		/// <summary>
		/// Picks the first free type. Components that are not Actions always get Context. An Action
		/// gets Context if it has no Context parameter, otherwise String if free, otherwise Float,
		/// so an action already holding Context and String gets Float. The choice goes through the
		/// Type setter, and if the setter refuses it the field keeps its default.
		/// </summary>
		public Parameter(System.String name, Behave.NewAssets.Component component) {
			this.m_Name = name;
			this.m_Component = component;
			this.Type = !(component is Behave.NewAssets.Action) ? ParameterType.Context : !(this.Component.Parameters.Any(delegate(Behave.NewAssets.Parameter p) {
							return p.Type == ParameterType.Context;
						})) ? ParameterType.Context : !(this.Component.Parameters.Any(delegate(Behave.NewAssets.Parameter p) {
							return p.Type == ParameterType.String;
						})) ? ParameterType.String : ParameterType.Float;
			this.m_Component.Add(this);
		}

		
		/// <summary>
		/// Keeps the original name unless the target tree already has a parameter with that name,
		/// in which case the tree supplies a unique one.
		/// </summary>
		public Parameter(Behave.NewAssets.Parameter original, Behave.NewAssets.Component component) {
			this.m_Name = component.Tree.Parameters.Any(delegate(Behave.NewAssets.Parameter p) {
						return p.Name == original.Name;
					}) ? component.Tree.GetUniqueParameterName(original.Name) : original.Name;
			this.m_Component = component;
			this.Type = original.Type;
			this.m_Component.Add(this);
		}

		
		public Behave.NewAssets.Component Component {
			get {
				return this.m_Component;
			}
		}

		
		public ParameterType Type {
			get {
				return this.m_Type;
			}
			set {
				// The parameter is only registered after the constructors set Type, so at that
				// point the check covers only the component's other parameters.
				if (value == this.m_Type || ((value != ParameterType.Context) && !(this.m_Component is Behave.NewAssets.Action)) || this.Component.Parameters.Any(delegate(Behave.NewAssets.Parameter p) {
						return p.Type == value;
					})) {
					return;
				}
				this.m_Type = value;
				this.IsDirty = true;
			}
		}

		
		public System.String Name {
			get {
				return this.m_Name;
			}
			// Compares the raw value but stores the cleaned one, so "max speed" is stored as
			// "max_speed". Setting "max speed" again marks the parameter dirty even though the
			// stored name stays the same.
			set {
				if (value == this.m_Name) {
					return;
				}
				this.m_Name = Behave.NewAssets.Library.CleanName(value);
				this.IsDirty = true;
			}
		}

		
		/// <summary>
		/// For String the value is the action's StringParameter; any other type, Float included,
		/// reads the component's Context. The setter does nothing for Float.
		/// </summary>
		public System.String DefaultString {
			get {
				return this.m_Type == ParameterType.String ? ((Behave.NewAssets.Action)(this.m_Component)).StringParameter : this.m_Component.Context;
			}
			set {
				if (this.m_Type == ParameterType.String) {
					((Behave.NewAssets.Action)(this.m_Component)).StringParameter = value;
				} else if (this.m_Type == ParameterType.Context) {
					this.m_Component.Context = value;
				}
			}
		}

		
		/// <summary>
		/// Returns 0 for types other than Float, and writes for those types are ignored.
		/// </summary>
		public System.Single DefaultFloat {
			get {
				return this.m_Type == ParameterType.Float ? ((Behave.NewAssets.Action)(this.m_Component)).FloatParameter : 0.0f;
			}
			set {
				if (this.m_Type != ParameterType.Float) {
					return;
				}
				((Behave.NewAssets.Action)(this.m_Component)).FloatParameter = value;
			}
		}

		
		public System.Int32 ID {
			get {
				return this.m_Component.ParameterID(this);
			}
		}

		
		public override System.String ToString() {
			return this.Name;
		}
	}
}
