using System.Linq;
using Garmetra;
using WelreVio.Repository;
using ZENLEVIO.Common;

namespace WelreVio.Program
{
    using Data = Garmetra.Data;
    /// <summary>
    /// Represents input port of ProgramModel repository item.
    /// </summary>
    internal class QueueRepoInput : IRepoInput, IRepoPort
    {
        /// <summary>
        /// Creates and returns an instance of the <see cref="QueueRepoInput"/> class.
        /// </summary>
        public QueueRepoInput(string name, string tip, PinDataType type, Data defaultValue)
        {
            // Name must be unique among the item's inputs, because counterpart lookup matches on
            // it.
            this.Name = name;
            // An empty property means the input maps to no named filter property.
            this.Property = PortPropertyName.Empty;
            this.Tip = tip;
            // The default value argument is stored as DefaultData.
            this.DefaultData = defaultValue;
            this.Type = type;
        }

        /// <summary>
        /// Retrieves repo item input name.
        /// </summary>
        public virtual string Name { get; set; }

        /// <summary>
        /// Retrieves repo item input property value.
        /// </summary>
        public PortPropertyName Property { get; set; }

        /// <summary>
        /// Retrieves repo item input tip.
        /// </summary>
        public string Tip { get; set; }
        
        /// <summary>
        /// Retrieves repo item input data type.
        /// </summary>
        public PinDataType Type { get; protected set; }

        /// <summary>
        /// Retrieves repo item default value.
        /// </summary>
        public Garmetra.Data DefaultData { get; protected set; }
        
        /// <summary>
        /// Specifies whether the default constant can be replaced by an external link. 
        /// </summary>
        public bool IsMandatory { get; protected set; }

        /// <summary>
        /// Specifies default hidden state of the port on a filter block. 
        /// </summary>
        public PortDefaultHiddenState DefaultHiddenState { get; set; }

        /// <summary>
        /// Specifies whether port supports static constants.
        /// </summary>
        public bool AllowedSingleton { get; set; }

        /// <summary>
        /// Specifies whether the port requires conditional data.
        /// </summary>
        public bool RequiresConditionalData { get; set; }

        /// <summary>
        /// Specifies whether current pin is valid.
        /// </summary>
        public virtual bool IsValid { get { return true; } }

        /// <summary>
        /// Specifies whether the port should be shown as expanded by default.
        /// </summary>
        public bool IsExpandedByDefault { get; set; }

        /// <summary>
        /// Finds and returns copy of this input in provided repository item.
        /// </summary>
        /// <param name="repoItem">Repository item used to Find copy of this port.</param>
        /// <returns>Copy of this input if found, otherwise exception.</returns>
        public virtual IRepoPort GetCounterpartInOtherRepoItem(IRepoItem repoItem)
        {
            // First throws when no input of the same name exists in the other item. This relies on
            // clones exposing identical port names.
            return repoItem.Inputs.First(outp => outp.Name == this.Name);
        }
    }

}
