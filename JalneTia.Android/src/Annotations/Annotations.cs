using System;

namespace JalneTia.Annotations {
    /// <summary>
    /// Indicates that the marked method builds string by format pattern and (optional) arguments.
    /// Parameter, which contains format string, should be given in constructor. The format string
    /// should be in <see cref="string.Format(global::System.IFormatProvider,string,object[])"/>-like form.
    /// </summary>
    [AttributeUsage
    (
           AttributeTargets.Constructor | AttributeTargets.Method
         | AttributeTargets.Property | AttributeTargets.Delegate)
    ]
    public sealed class StringFormatMethodAttribute : Attribute {
        /// <summary>
        /// Specifies which parameter of an annotated method should be treated as format-string
        /// </summary>
        // ReSharper disable once UnusedAutoPropertyAccessor.Local
        [NotNull]
        public string FormatParameterName { get; }

        /// <param name="formatParameterName">
        /// Specifies which parameter of an annotated method should be treated as format-string
        /// </param>
        public StringFormatMethodAttribute([NotNull] string formatParameterName) {
            // The name must match a parameter of the annotated member. nameof keeps it in step
            // when the parameter is renamed.
            FormatParameterName = formatParameterName;
        }
    }
    /// <summary>
    /// Indicates that the value of marked element could be retrieved by some value provider.
    /// </summary>
    [AttributeUsage
    (
           AttributeTargets.Property | AttributeTargets.Field
         | AttributeTargets.Parameter, AllowMultiple = true)
    ]
    public sealed class ValueProviderAttribute : Attribute {
        [NotNull]
        public string Name { get; }

        /// <summary>
        /// The attribute allows multiple instances, so one element can name several value
        /// providers.
        /// </summary>
        public ValueProviderAttribute([NotNull] string name) {
            Name = name;
        }
    }

    /// <summary>
    /// Describes dependency between method input and output.
    /// Usage:
    /// <list>
    /// <item>Pure function: [ContractAnnotation("=> halt")]</item>
    /// <item>When parameter is null, notnull method output: [ContractAnnotation("parameter:null => notnull")]</item>
    /// <item>When parameter is not null, notnull method output: [ContractAnnotation("parameter:notnull => notnull")]</item>
    /// <item>When method output is notnull, then null parameters doesn't prevent method execution (like in message
    /// logging)
    /// </item>
    /// </list>
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public sealed class ContractAnnotationAttribute : Attribute
    {
        /// <param name="contract">Contract clauses</param>
        public ContractAnnotationAttribute([NotNull] string contract)
            : this(contract, false)
        {
        }

        /// <param name="contract">Contract clauses</param>
        /// <param name="forceFullStates">Indicates whether states listed in clauses
        /// should be used to predict more precise method output</param>
        public ContractAnnotationAttribute([NotNull] string contract, bool forceFullStates)
        {
            // Clauses take the form "input => output", and several clauses are separated by
            // semicolons.
            Contract = contract;
            ForceFullStates = forceFullStates;
        }

        [NotNull]
        public string Contract { get; }

        public bool ForceFullStates { get; }
    }

    /// <summary>
    /// Indicates that the marked symbol is used implicitly(e.g. via reflection, in external library),
    /// so this symbol will not be marked as unused(as well as by other usage inspections).
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    public sealed class UsedImplicitlyAttribute : Attribute
    {
        /// <summary>
        /// Each shorter constructor chains to the two-argument one and uses Default for any flag it
        /// omits.
        /// </summary>
        public UsedImplicitlyAttribute()
            : this(ImplicitUseKindFlags.Default, ImplicitUseTargetFlags.Default)
        {
        }

        public UsedImplicitlyAttribute(ImplicitUseKindFlags useKindFlags)
            : this(useKindFlags, ImplicitUseTargetFlags.Default)
        {
        }

        public UsedImplicitlyAttribute(ImplicitUseTargetFlags targetFlags)
            : this(ImplicitUseKindFlags.Default, targetFlags)
        {
        }

        public UsedImplicitlyAttribute(
                ImplicitUseKindFlags useKindFlags, ImplicitUseTargetFlags targetFlags)
        {
            UseKindFlags = useKindFlags;
            TargetFlags = targetFlags;
        }

        public ImplicitUseKindFlags UseKindFlags { get; }

        public ImplicitUseTargetFlags TargetFlags { get; }
    }

    /// <summary>
    /// Should be used on attributes and causes ReSharper
    /// to not mark symbols marked with such attributes as unused
    /// (as well as by other usage inspections)
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Parameter | AttributeTargets.GenericParameter)]
    public sealed class MeansImplicitUseAttribute : Attribute
    {
        public MeansImplicitUseAttribute()
            : this(ImplicitUseKindFlags.Default, ImplicitUseTargetFlags.Default)
        {
        }

        public MeansImplicitUseAttribute(ImplicitUseKindFlags useKindFlags)
            : this(useKindFlags, ImplicitUseTargetFlags.Default)
        {
        }

        public MeansImplicitUseAttribute(ImplicitUseTargetFlags targetFlags)
            : this(ImplicitUseKindFlags.Default, targetFlags)
        {
        }

        public MeansImplicitUseAttribute(
                ImplicitUseKindFlags useKindFlags, ImplicitUseTargetFlags targetFlags)
        {
            UseKindFlags = useKindFlags;
            TargetFlags = targetFlags;
        }

        /// <summary>
        /// These properties are marked because they are read only by analysis tooling and never by
        /// code.
        /// </summary>
        [UsedImplicitly]
        public ImplicitUseKindFlags UseKindFlags { get; }

        [UsedImplicitly]
        public ImplicitUseTargetFlags TargetFlags { get; }
    }
}
