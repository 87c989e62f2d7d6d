using System;

namespace mibase.Annotations
{
	/// <summary>
	/// Specifies details on implicitly used symbol when it is marked
	/// with [<see cref="ImplicitUseKindFlags.Default"/>] or [<see cref="ImplicitUseKindFlags.Access"/>].
	/// </summary>
	[Flags]
	public enum ImplicitUseKindFlags
	{
		/// <summary>
		/// Default combines Access, Assign and InstantiatedWithFixedConstructorSignature, giving
		/// the value 7. InstantiatedNoFixedConstructorSignature is not part of it.
		/// </summary>
		Default = Access | Assign | InstantiatedWithFixedConstructorSignature,
		/// <summary>
		/// Only entity marked with attribute considered used.
		/// </summary>
		Access = 1,
		/// <summary>
		/// Indicates implicit assignement to a member.
		/// </summary>
		Assign = 2,
		/// <summary>
		/// Indicates implicit instantiation of a type with fixed constructor signature.
		/// That means any unused constructor parameters won't be reported as such.
		/// </summary>
		InstantiatedWithFixedConstructorSignature = 4,
		/// <summary>
		/// Indicates implicit instantiation of a type.
		/// </summary>
		InstantiatedNoFixedConstructorSignature = 8,
	}

	/// <summary>
	/// Specify what is considered to be used implicitly when marked
	/// with <see cref="MeansImplicitUseAttribute"/> or <see cref="UsedImplicitlyAttribute"/>.
	/// </summary>
	[Flags]
	public enum ImplicitUseTargetFlags
	{
		/// <summary>
		/// Default has the value 1, the same as Itself, so Members is not included unless it is
		/// given explicitly or WithMembers (3) is used.
		/// </summary>
		Default = Itself,
		Itself = 1,
		/// <summary>
		/// Members of entity marked with attribute are considered used.
		/// </summary>
		Members  = 2,
		/// <summary>
		/// Entity marked with attribute and all its members considered used.
		/// </summary>
		WithMembers = Itself | Members
	}
}
