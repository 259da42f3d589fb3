using System.Linq;
using WelreVio.Repository;
using ZENLEVIO.Common;

namespace WelreVio.Program
{
    /// <summary>
    /// Represents output port of ProgramModel repository item.
    /// </summary>
    internal class QueueRepoOutput : IRepoOutput, IRepoPort
    {
        /// <summary>
        /// Creates and returns an instance of the <see cref="QueueRepoOutput"/> class.
        /// </summary>
        public QueueRepoOutput(string name, string tip, PinDataType type)
        {
            // Name is the key used by GetCounterpartInOtherRepoItem, so it must be unique among
            // one item's outputs.
            this.Name = name;
            this.Tip = tip;
            this.Type = type;
            // Queue outputs are never offered as diagnostic outputs.
            this.IsDiagnostic = false;
            // An empty property means the port is not bound to a named filter property.
            this.Property = PortPropertyName.Empty;
        }

        /// <summary>
        /// Retrieves repo item output name.
        /// </summary>
        public virtual string Name { get; set; }

        /// <summary>
        /// Retrieves repo item output property value.
        /// </summary>
        public PortPropertyName Property { get; protected set; }
        
        /// <summary>
        /// Retrieves repo item output tip.
        /// </summary>
        public string Tip { get; set; }
        
        /// <summary>
        /// Retrieves repo item output data type.
        /// </summary>
        public PinDataType Type { get; protected set; }

        /// <summary>
        /// Specifies whether current pin can be included as "diagnostic output".
        /// </summary>
        public bool IsDiagnostic { get; protected set; }

        /// <summary>
        /// Specifies default hidden state of the port on a filter block. 
        /// </summary>
        public PortDefaultHiddenState DefaultHiddenState { get; protected set; }

        /// <summary>
        /// Specifies whether current pin is valid.
        /// </summary>
        public virtual bool IsValid { get { return true; } }

        /// <summary>
        /// Specifies whether the port should be labeled by default.
        /// </summary>
        public bool LabeledByDefault { get; set; }

        /// <summary>
        /// Names of ports expanded by default.
        /// </summary>
        public string[] PortsExpandedByDefault { get; } = new string[0];

        /// <summary>
        /// Finds and returns copy of this output in provided repository item.
        /// </summary>
        /// <param name="repoItem">Repository item used to Find copy of this port.</param>
        /// <returns>Copy of this output if found, otherwise exception.</returns>
        public virtual IRepoPort GetCounterpartInOtherRepoItem(IRepoItem repoItem)
        {
            // First throws InvalidOperationException when the other item has no output with this
            // name. Items must be clones with the same port set.
            return repoItem.Outputs.First(outp => outp.Name == this.Name);
        }
    }

}
