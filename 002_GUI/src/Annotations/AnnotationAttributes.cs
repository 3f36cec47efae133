using System;
using Common.Annotations;

namespace GUI.Annotations {
    /// <summary>
    ///     Marks a property, field or parameter whose values come from the named member.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter)]
    public sealed class ValueProviderAttribute : Attribute {
        /// <summary>
        ///     Initializes a new instance of the <see cref="ValueProviderAttribute" /> class.
        /// </summary>
        /// <param name="name">The name of the member that denotes the source of the value.</param>
        public ValueProviderAttribute(string name) {
            Name = name;
        }

        /// <summary>
        ///     Gets a name of the member that denotes the source of the requested value.
        /// </summary>
        [NotNull]
        public string Name { get; private set; }
    }

    /// <summary>
    ///     Describes dependency between method input and output.
    ///     <para>Function Definition Table syntax:</para>
    ///     <list>
    ///         <item>FDT      ::= FDTRow [;FDTRow]*</item>
    ///         <item>FDTRow   ::= Input =&gt; Output | Output &lt;= Input</item>
    ///         <item>Input    ::= ParameterName: Value [, Input]*</item>
    ///         <item>Output   ::= [ParameterName: Value]* {halt|stop|void|nothing|Value}</item>
    ///         <item>Value    ::= true | false | null | notnull | canbenull</item>
    ///     </list>
    ///     If method has single input parameter, it impicit name could be omitted.
    ///     Using <c>halt</c> (or <c>void</c>/<c>nothing</c>, which is the same) for output means that the methos doesn't
    ///     return, or never returns successfully and terminates the program.
    ///     Notation for ref\out parameters supported: FDTRow extended with ref\out notation:
    ///     <item>FDTRow   ::= Input [=&gt; Output] | Output &lt;= Input</item>
    ///     ref\out-parameter should be explicitly set in Input section even if it should remain
    ///     unchanged.
    ///     Examples: <code>[ContractAnnotation("=> halt")]</code> means a method always throws exception.
    ///     <code>[ContractAnnotation("s:null => true")]</code> means <c>True</c>, if s is <c>null</c>,
    ///     <c>False</c> otherwise.
    ///     <code>[ContractAnnotation("focus => true")]</code> means <c>True</c>, if <c>focus</c> parameter is <c>True</c>,
    ///     unchanged, otherwise.
    ///     <code>[ContractAnnotation("halt &lt;= condition: false")]</code> means that the method throws exception, when
    ///     <c>condition</c>
    ///     parameter is <c>False</c>.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public sealed class ContractAnnotationAttribute : Attribute {
        /// <summary>
        ///     Initializes a new instance of the <see cref="ContractAnnotationAttribute" /> class.
        /// </summary>
        /// <param name="contract">The contract.</param>
        public ContractAnnotationAttribute([NotNull] string contract)
            : this(contract, false) {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="ContractAnnotationAttribute" /> class.
        /// </summary>
        /// <param name="contract">The contract.</param>
        /// <param name="forceFullStates"><c>true</c> for full states, or <c>false</c> for most common states.</param>
        public ContractAnnotationAttribute([NotNull] string contract, bool forceFullStates) {
            Contract = contract;
            ForceFullStates = forceFullStates;
        }

        /// <summary>
        ///     Gets the contract.
        /// </summary>
        public string Contract { get; private set; }

        /// <summary>
        ///     Gets a value indicating whether full state notation should be used.
        /// </summary>
        public bool ForceFullStates { get; private set; }
    }
}
