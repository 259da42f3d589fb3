/*
 * Repository item for the comment block: it is listed as "Comment" in the standard library, has no
 * inputs or outputs, cannot be rerun, and serializes as empty Garmetra data of the type named
 * "CommentBlock".
 */
using ZENLEVIO.Common;
using System.Collections.Generic;
using Garmetra;
using WelreVio.Repository;

namespace WelreVio.Program
{
    /// <summary>
    /// Repository item of the block used for adding documentation to a program.
    /// </summary>
    public class CommentBlockRepoItem : CustomFilterType
    {
        public override string Name
        {
            get
            {
                // Display name, which differs from the GarmetraTypeName used when serializing.
                return "Comment";
            }
        }

        /// <summary>
        /// Type name within the Garmetra scope. Used only to keep backward compatibility.
        /// </summary>
        internal const string GarmetraTypeName = "CommentBlock";

        public override string LibraryCategoryName
        {
            get { return "Standard Library"; }
        }

        public override string Category
        {
            get { return "Basic::Common"; }
        }

        public override string Tip
        {
            get { return Translator.Tr("Block used for adding an additional documentation."); }
        }

        public override FilterType FilterType
        {
            get { return FilterType.Other; }
        }

        public override FilterKind FilterKind
        {
            get { return FilterKind.CommentBlock; }
        }

        public override bool CanRerun
        {
            get { return false; }
        }

        /// <summary>
        /// A single read-only empty array shared by every instance, returned on each call.
        /// </summary>
        static readonly IList<IRepoInput> EmptyInputs = System.Array.AsReadOnly(new IRepoInput[0]);

        protected override IList<IRepoInput> InternalGetInputs()
        {
            return EmptyInputs;
        }

        static readonly IList<IRepoOutput> EmptyOutputs = System.Array.AsReadOnly(new IRepoOutput[0]);

        protected override IList<IRepoOutput> InternalGetOutputs()
        {
            return EmptyOutputs;
        }

        /// <summary>
        /// Binds a fresh item to the given instance; the class holds no other state to copy.
        /// </summary>
        public override CustomFilterType Clone(FilterInstance newInstance)
        {
            return new CommentBlockRepoItem() { instance = newInstance };
        }

        /// <summary>
        /// Left empty, as the block has no pins whose types could change.
        /// </summary>
        protected internal override void ChangeUserType(PinDataType oldType, PinDataType newType)
        {
        }

        public override Struct ToGarmetra()
        {
            // Creates new data of the Garmetra type named by GarmetraTypeName and returns it as a
            // struct with no fields set.
            return Garmetra.Type.Env.NewData(GarmetraTypeName).asStruct();
        }
    }
}
