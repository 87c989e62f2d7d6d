/*
 * Rebuilds managed values from argument trees that are passed across a remoting boundary, so that
 * a call can be made with .NET parameter types. A SimpleArg returns its stored value, an ArrayArg
 * builds a typed array from its member args, and a StructArg finds a public constructor on the
 * target type whose parameters match its members and then invokes it. Matching goes through
 * ParamTypeMatchesTypeString. Nesting is handled recursively, and UIntPtr targets are filled by
 * reinterpreting IntPtr values through IntPtrConversion.
 */
namespace TeltaTro.MelsaNex.Interop
{
	using System;
	using System.Collections;
	using System.Runtime.Remoting.Lifetime;
	using System.Security.Permissions;

	/// <summary>
	/// Reinterprets the pointer bits between the signed and unsigned pointer types with no range
	/// check, so the bit pattern is kept unchanged.
	/// </summary>
	internal class IntPtrConversion
	{
		public unsafe static UIntPtr GetUIntPtr(IntPtr ipVal)
		{
			UIntPtr uiptr;
			void* pTemp;

			pTemp = ipVal.ToPointer();
			uiptr = new UIntPtr(pTemp);

			return uiptr;
		}

		public unsafe static IntPtr GetIntPtr(UIntPtr ipVal)
		{
			IntPtr iptr;
			void* pTemp;

			pTemp = ipVal.ToPointer();
			iptr = new IntPtr(pTemp);

			return iptr;
		}
	}

	internal abstract class Arg : MarshalByRefObject
	{
		/// <summary>
		/// Set only by the copy constructors; StructArg.GetObject builds from a copy when this is
		/// false.
		/// </summary>
		protected bool _bCreatedInManaged;

		public abstract object GetObject(Type t);

		public bool ByRef
		{
			get;
			set;
		}

		public MbParamType ParamType
		{
			get;
			set;
		}

		/// <summary>
		/// Decides whether an arg of host type pt fits a .NET parameter type. Each scalar pt maps
		/// to one type name, which gets [] for arrays or else &amp; for by-ref, so array wins. For
		/// example, Integer with both flags true gives System.Int32[], which matches an int[]
		/// parameter.
		/// </summary>
		public static bool ParamTypeMatchesTypeString(MbParamType pt, bool isArray, bool isByRef, Type type)
        {
			string typeName = type.FullName;

			Type underLyingType;
			// A Nullable parameter is compared by its underlying name, so Integer matches int?.
			if (type.IsNullable(out underLyingType))
			{
				typeName = underLyingType.FullName;
			}

			string newName = null;

			switch (pt)
			{
				case MbParamType.Float:
					newName = "System.Double";
					break;
				case MbParamType.Integer:
				case MbParamType.This:
				case MbParamType.RefPtr:
					newName = "System.Int32";
					break;
				case MbParamType.Logical:
					newName = "System.Boolean";
					break;
				case MbParamType.SmallInt:
					newName = "System.Int16";
					break;
				case MbParamType.LargeInt:
					newName = "System.Int64";
					break;
				case MbParamType.IntPtr:
					// IntPtr args match UIntPtr parameters too; the value is converted later, when
					// the object is built.
					if (typeName == "System.UIntPtr" || typeName == "System.UIntPtr&" || typeName == "System.UIntPtr[]")
					{
						newName = "System.UIntPtr";
					}
					else
					{
						newName = "System.IntPtr";
					}
					break;
				case MbParamType.String:
				case MbParamType.StringFixed:
					newName = "System.String";
					break;
			}

			bool matchesSubClass;
			if (newName != null)
			{
				if (isArray)
				{
					newName = newName + "[]";
				}
				else if (isByRef)
				{
					newName = newName + "&";
				}

				if (newName.Equals(typeName))
				{
					return true;
				}

				// When the names differ, the mapped type still matches if it is serializable and
				// derives from the parameter type. For example, Float gives System.Double, which
				// matches an object parameter. Any exception during the lookup counts as no match.
				try
				{
					Type newType = Type.GetType(newName);
					matchesSubClass = ((newType != null) && (newType.IsSerializable)
						&& (newType.IsSubclassOf(type)) && type.IsAssignableFrom(newType));
				}
				catch (Exception)
				{
					matchesSubClass = false;
				}
			}
			else
			{
				// Struct matches any parameter type outside the six listed names (or their
				// arrays); every other unmapped pt never matches.
				if (pt == MbParamType.Struct)
				{
					if (isArray)
					{
						if (typeName != "System.Double[]" && typeName != "System.Int32[]" && typeName != "System.Int16[]" &&
							typeName != "System.Boolean[]" && typeName != "System.Int64[]" && typeName != "System.String[]")
						{
							return true;
						}
					}
					else
					{
						if (typeName != "System.Double" && typeName != "System.Int32" && typeName != "System.Int16" &&
							typeName != "System.Boolean" && typeName != "System.Int64" && typeName != "System.String")
						{
							return true;
						}
					}
				}

				return false;
			}

			return matchesSubClass;
		}         

		/// <summary>
		/// The null lease means this remoting object never expires.
		/// </summary>
		public override object InitializeLifetimeService()
		{
			//keeps this .NET remoting object forever.
			return null;
		}
	}

	internal class SimpleArg : Arg
	{
		public object Data
		{
			get;
			set;
		}

		/// <summary>
		/// The requested type is ignored and Data comes back as stored, with no conversion.
		/// </summary>
		public override object GetObject(Type t)
		{
			return Data;
		}
	}

	internal abstract class ComplexArg : Arg
	{
		public Arg[] Members
		{
			get;
			set;
		}
	}

	internal class ArrayArg : ComplexArg
	{
		/// <summary>
		/// Args created here default to Array and by-ref; the copy constructor below sets neither.
		/// </summary>
		public ArrayArg()
		{
			ParamType = MbParamType.Array;
			ByRef = true;
		}

		/// <summary>
		/// Shares the original's Members array, not copies of its members, and marks the new object
		/// as built here.
		/// </summary>
		public ArrayArg(ArrayArg originalArg)
		{
			_bCreatedInManaged = true;
			Members = originalArg.Members;
			MemberParamType = originalArg.MemberParamType;
		}

		public MbParamType MemberParamType
		{
			get;
			set;
		}

		/// <summary>
		/// Returns null when Members is null and an empty typed array when it is empty. For an
		/// int[] target the element type is int, and a non-array target is used as the element type
		/// itself. ArrayList.ToArray throws InvalidCastException if a built value does not fit the
		/// element type.
		/// </summary>
		public override object GetObject(Type t)
		{
			if (Members == null)
				return null;

			Type elementType;
			if (t.FullName != null && t.FullName.EndsWith("[]"))
				elementType = t.GetElementType();
			else
				elementType = t;

			ArrayList targetArray = new ArrayList();
			int nLength = Members.Length;
			for (int i = 0; i < nLength; ++i)
			{
				Arg arg = Members[i];
				if (arg is StructArg)
				{
					// Struct elements are built from a copy, so StructArg.GetObject skips its own
					// copy step.
					StructArg structArg = new StructArg((StructArg)arg);
					targetArray.Add(structArg.GetObject(elementType));
				}
				else if (elementType.FullName == "System.UIntPtr")
				{
					// Array members are built as IntPtr, so UIntPtr element slots are converted
					// here.
					targetArray.Add(IntPtrConversion.GetUIntPtr((IntPtr)arg.GetObject(elementType)));
				}
				else
				{
                    targetArray.Add(arg.GetObject(elementType));     
				}
			}

			return targetArray.ToArray(elementType);
		}
	}

    internal class StructArg : ComplexArg
    {
		public StructArg()
		{
			ParamType = MbParamType.Struct;
		}

		public StructArg(ComplexArg originalArg)
		{
			_bCreatedInManaged = true;
			Members = originalArg.Members;
		}

		public override object GetObject(Type t)
		{
			// An instance not made by the copy constructor builds from a fresh copy; the copy has
			// the flag set, so this recursion stops after one step.
			if (!_bCreatedInManaged)
			{
				StructArg newStruct = new StructArg(this);
				return newStruct.GetObject(t);
			}

			object obj;

			obj = null;
			// With null or empty Members no constructor is looked up, and the method ends in the
			// ArgumentException below.
			if (Members != null && Members.Length > 0)
			{
				System.Reflection.ConstructorInfo cinfo;

				cinfo = GetConstructor(t);

				if (cinfo != null)
				{
					System.Reflection.ParameterInfo[] aparams;

					aparams = cinfo.GetParameters();

					object[] members;
					int nMem;
					ArrayList membersArray = new ArrayList();

					nMem = Members.Length;
					// Each member is built against the constructor parameter at the same position;
					// GetConstructor only returns constructors whose parameter count equals
					// Members.Length.
					for (int i = 0; i < nMem; i++)
					{
						if (aparams[i].ParameterType.FullName == "System.UIntPtr")
						{
							membersArray.Add(IntPtrConversion.GetUIntPtr((IntPtr)Members[i].GetObject(aparams[i].ParameterType)));
						}
						else
						{
							membersArray.Add(Members[i].GetObject(aparams[i].ParameterType));
						}
					}
					members = membersArray.ToArray();

					obj = cinfo.Invoke(members);
				}
			}
			// Reached when there are no members or no constructor matched.
			if (obj == null)
			{
				// throw exception here
				throw new ArgumentException();
			}

			return obj;
		}

		/// <summary>
		/// Returns the first public constructor, in GetConstructors order, whose parameter count
		/// equals Members.Length and whose every parameter passes ParamTypeMatchesTypeString. It
		/// returns null if none does.
		/// </summary>
		private System.Reflection.ConstructorInfo GetConstructor(Type tOriginal)
		{
			System.Reflection.ConstructorInfo[] cinfo;
			Type t;
			string name;

			t = null;
			name = tOriginal.AssemblyQualifiedName;
			if (name != null)
			{
				// For a by-ref target the & is cut out of the assembly-qualified name, so
				// N.Point&, Asm becomes N.Point, Asm and the constructors of the element type are
				// searched.
				int nRef = name.IndexOf("&");
				if (nRef > 0)
				{
					//remove "&" in named type
					name = name.Substring(0, nRef) + name.Substring(nRef + 1, name.Length - (nRef + 1));
					t = Type.GetType(name);
				}
				else
				{
					//Not an "out" parameter so get the active type.
					t = tOriginal;
				}
			}

			if (t != null)
			{
				cinfo = t.GetConstructors();
				if (cinfo.Length > 0)
				{
					foreach (System.Reflection.ConstructorInfo info in cinfo)
					{
						System.Reflection.ParameterInfo[] aparams;

						aparams = info.GetParameters();
						if (aparams.Length == Members.Length)
						{
							bool bMatches;

							bMatches = true;
							for (int i = 0; i < aparams.Length; i++)
							{
								bool isArray;
								MbParamType pt;

								isArray = false;
								pt = Members[i].ParamType;
								// Array members are checked by their element param type, with
								// isArray set.
								if (pt == MbParamType.Array)
								{
									isArray = true;
									ArrayArg arrayArg = Members[i] as ArrayArg;
									if (arrayArg != null)
									{
										pt = arrayArg.MemberParamType;
									}
								}

								if (!ParamTypeMatchesTypeString(pt, isArray, Members[i].ByRef, aparams[i].ParameterType))
								{
									bMatches = false;
								}
							}

							if (bMatches)
							{
								return info;
							}
						}
					}
				}
			}

			return null;
		}
	}

    /// <summary>
    /// Extension to test if a type is a nullable structure.
    /// </summary>
    public static class TypeNullableExtensions
    {
        /// <summary>
        /// Indicates if the type is nullable.
        /// <remarks>
        /// If the underlying type is nullable to another improper type (such as decimal?), the result is true, however underLyingType is null.
        /// If false is returned, underLyingType is null.
        /// </remarks>
        /// </summary>
        /// <param name="type">Type to be tested.</param>
        /// <param name="underLyingType">The underlying type if the type is nullable. Null is returned otherwise.</param>
        /// <returns>True if the type is nullable, false otherwise.</returns>
        public static bool IsNullable(this Type type, out Type underLyingType)
        {
            bool isNullable = false;
            underLyingType = null;

            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Nullable<>))
            {
                isNullable = (underLyingType = Nullable.GetUnderlyingType(type)) != null;
            }

            return isNullable;
        }
    }
}
