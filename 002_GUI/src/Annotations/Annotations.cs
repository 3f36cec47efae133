using System;

namespace GUI.Annotations
{
  [Flags]
  public enum ImplicitUseTargetFlags
  {
    /// <summary>
    /// An enum member may refer to a member declared later, so Default equals Itself, which is 1.
    /// </summary>
    Default = Itself,
    Itself = 1,

    /// <summary>Members of entity marked with attribute are considered used.</summary>
    Members = 2,

    /// <summary> Entity marked with attribute and all its members considered used. </summary>
    WithMembers = Itself | Members
  }

  [Flags]
  public enum ImplicitUseKindFlags
  {
    /// <summary>
    /// Combines flags 1, 2 and 4, giving 7.
    /// </summary>
    Default = Access | Assign | InstantiatedWithFixedConstructorSignature,

    /// <summary>Only entity marked with attribute considered used.</summary>
    Access = 1,

    /// <summary>Indicates implicit assignment to a member.</summary>
    Assign = 2,

    /// <summary>
    /// Indicates implicit instantiation of a type with fixed constructor signature.
    /// That means any unused constructor parameters won't be reported as such.
    /// </summary>
    InstantiatedWithFixedConstructorSignature = 4,
    InstantiatedNoFixedConstructorSignature = 8,
  }

  public enum AssertionConditionType
  {
    IS_TRUE = 0,
    IS_FALSE = 1,
    IS_NULL = 2,
    IS_NOT_NULL = 3,
  }

  [Flags]
  public enum CollectionAccessType
  {
    None = 0,
    Read = 1,
    ModifyExistingContent = 2,
    /// <summary>
    /// 2 | 4 gives 6, so UpdatedContent also includes ModifyExistingContent.
    /// </summary>
    UpdatedContent = ModifyExistingContent | 4
  }
}
