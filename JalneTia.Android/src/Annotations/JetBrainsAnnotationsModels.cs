using System;

namespace JalneTia.Annotations
{
    /// <summary>
    /// Indicates if the attribute is used, assigned or instantiated implicitly.
    /// </summary>
    [Flags]
    public enum ImplicitUseKindFlags
    {
        /// <summary>
        /// Combines 1 | 2 | 4 = 7. C# allows it to refer to members declared below it.
        /// </summary>
        Default = Access | Assign | InstantiatedWithFixedConstructorSignature,

        /// <summary>
        /// Field is implicitly accessed, which implies assigned and instantiated both.
        /// </summary>
        Access = 1,

        /// <summary>
        /// Field is implicitly assigned, which implies instantiated.
        /// </summary>
        Assign = 2,

        /// <summary>
        /// Type is implicitly instantiated or assigned a value of its type.
        /// Implies the type has fixed constructor signature.
        /// </summary>
        InstantiatedWithFixedConstructorSignature = 4,

        /// <summary>
        /// Type is implicitly instantiated or assigned a value of its type.
        /// No constructor signature restriction.
        /// </summary>
        InstantiatedNoFixedConstructorSignature = 8,
    }

    /// <summary>
    /// Specify what is considered to be used implicitly.
    /// </summary>
    [Flags]
    public enum ImplicitUseTargetFlags
    {
        /// <summary>
        /// Default equals Itself, so both hold 1.
        /// </summary>
        Default = Itself,
        Itself = 1,
        Members = 2,
        /// <summary>
        /// Itself | Members = 3. Testing for Members alone does not match Default.
        /// </summary>
        WithMembers = Itself | Members
    }

    /// <summary>
    /// Specify type of the collection access.
    /// </summary>
    [Flags]
    public enum CollectionAccessType
    {
        /// <summary>
        /// Method does not use or modify content of the collection.
        /// </summary>
        None = 0,

        /// <summary>
        /// Method only reads content of the collection but does not modify it.
        /// </summary>
        Read = 1,

        /// <summary>
        /// Method can change content of the collection but does not add new elements.
        /// </summary>
        ModifyExistingContent = 2,

        /// <summary>
        /// Method can add new elements to the collection.
        /// </summary>
        UpdatedContent = ModifyExistingContent | 4,
    }

    /// <summary>
    /// The type is used to indicate assertion conditions in code.
    /// </summary>
    public enum AssertionConditionType
    {
        /// <summary>
        /// Indicates that a value is true.
        /// </summary>
        IS_TRUE,

        /// <summary>
        /// Indicates that a value is false.
        /// </summary>
        IS_FALSE,

        /// <summary>
        /// Indicates that a value is null.
        /// </summary>
        IS_NULL,

        /// <summary>
        /// Indicates that a value is not null.
        /// </summary>
        IS_NOT_NULL
    }
}
