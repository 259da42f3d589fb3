/*
 * Defines the abstract base for blocks that read from or write to a program-level queue, plus the
 * input and output ports those blocks expose. A block holds one queue port, which may be null or a
 * zombie placeholder. Changing the queue follows a fixed path: SetQueue checks the module rules,
 * opens a transaction and records undo, then calls InternalSetQueue. InternalSetQueue validates,
 * assigns, lets the subclass rebuild its ports through SyncToQueuePortChange, and resyncs the
 * instance. Serialization writes the kind and queue name, and FromGarmetra maps them back to the
 * matching subclass.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using WelreVio.Repository;
using ZENLEVIO.Common;
using CSyst = System;
using TR = ZENLEVIO.Common.Translator;

namespace WelreVio.Program
{
    /// <summary>
    /// Determines queue access kind.
    /// </summary>
    public enum QueueAccessKind
    {
        /// <summary>
        /// The member names are written as text into the serialized "Kind" field by ToGarmetra and
        /// parsed back by name in FromGarmetra, so renaming a member stops saved blocks of that
        /// kind from loading.
        /// </summary>
        Push, Pop, Peek, Size, Flush, Pop_Timeout, Peek_Timeout
    }

    /// <summary>
    /// Provides functionality for filters that access queues.
    /// </summary>
    public abstract class QueueAccessRepoItem : CustomFilterType, ISiblingFinder<QueueAccessRepoItem>
    {
        /// <summary>
        /// Shared read-only empty lists, returned by every block that currently exposes no ports.
        /// </summary>
        private static readonly System.Collections.Generic.IList<IRepoInput> EmptyInputs = Array.AsReadOnly(new IRepoInput[0]);
        private static readonly System.Collections.Generic.IList<IRepoOutput> EmptyOutputs = Array.AsReadOnly(new IRepoOutput[0]);

        /// <summary>
        /// Loaded once per type and shared by all blocks; only the 16 and 48 pixel images come from
        /// files.
        /// </summary>
        private static Image icon16 = LoadFilterIcon("Queue_16.png");
        private static Image icon48 = LoadFilterIcon("Queue_48.png");
        /// <summary>
        /// The 24 and 32 pixel icons start null and are built lazily from the 48 pixel image by the
        /// Icon24 and Icon32 getters.
        /// </summary>
        private static Image icon24;
        private static Image icon32;

        /// <summary>
        /// When queue is missing, we use a replacement name.
        /// </summary>
        public const string MissingQueueName = "<QueueName>";

        /// <summary>
        /// Name of GARMETRA Enum type.
        /// </summary>
        internal const string GarmetraTypeName = "QueueAccess";
        /// <summary>
        /// Access port.
        /// </summary>
        protected QueuePort port;


        /// <summary>
        /// Gets access kind.
        /// </summary>
        public abstract QueueAccessKind AccessKind { get; }

        /// <summary>
        /// Synchronizes ports with the current queue.
        /// </summary>
        protected abstract void SyncToQueuePortChange();

        internal QueueAccessRepoItem(QueuePort accessPort)
        {
            // Only stores the port; concrete subclasses call SyncToQueuePortChange in their own
            // constructors to build ports for it.
            port = accessPort;
        }

        internal QueueAccessRepoItem()
        {
            port = null;
        }

        /// <summary>
        /// Gets queue port performing access operation.
        /// </summary>
        public QueuePort Queue
        {
            get { return port; }
        }
        /// <summary>
        /// Queue name or missing queue name.
        /// </summary>
        public string QueueName
        {
            get
            {
                // A block with no queue shows the placeholder name, which is also the value saved
                // for it.
                if (Queue != null) return Queue.Name;
                else return MissingQueueName;
            }
        }
        /// <summary>
        /// Gets a value determining if instance should allow array execution.
        /// </summary>
        public override bool IsArrayExecutionAllowed
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Validates queue access.
        /// </summary>
        internal void ValidateQueueAccess(QueuePort port)
        {
            // A private queue may only be used by blocks in its own module; a null port (clearing
            // the queue) and public queues always pass.
            if (port != null && port.Access == GlobalParameterAccess.Private && Instance.ParentModule != port.ParentModule)
            { // do not allow private queue from other module
                throw new InvalidOperationException("Adding private queue \"" + port.Name + "\" from module \"" + port.ParentModule.Name + "\" to another module (\"" + Instance.ParentModule.Name + "\") is not allowed.");
            }
        }



        /// <summary>
        /// Sets new port.
        /// </summary>
        internal void InternalSetQueue(QueuePort newQueue)
        {
            // Validation runs before assignment, so a rejected queue leaves the old port in place.
            // The subclass rebuilds its ports before ResyncInstance, so the instance is resynced
            // against the new ports.
            ValidateQueueAccess(newQueue);

            port = newQueue;

            SyncToQueuePortChange();

            ResyncInstance();
        }


        /// <summary>
        /// Gets a value determining if this instance can be set to specified <paramref name="port"/>.
        /// </summary>
        public bool CanSetQueue(QueuePort port, out string error)
        {
            // Checks run in order: a locked parent module rejects any change, including clearing;
            // an encrypted module rejects only queues owned by another module. A null port passes
            // the second check.
            error = "";
            if (Instance.ParentModule.IsLocked)
            {
                error = TR.Tr("Unable to add queue in locked module.");
                return false;
            }

            if (port != null && instance.ParentModule.IsEncrypted && instance.ParentModule != port.ParentModule)
            {
                error = TR.Tr("Unable to use queue in encrypted module.");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Sets new queue on which this operation is going to be performed.
        /// </summary>
        public void SetQueue(QueuePort queue)
        {
            // Setting the same queue again is a no-op, so it adds no transaction or undo step.
            if (port == queue) return;

            string error;
            if (!CanSetQueue(queue, out error))
            {
                throw new ArgumentException(error);
            }

            // The change service is optional; without one the queue still changes but nothing is
            // grouped or made undoable.
            ChangeService?.BeginTransaction();
            try
            {
                QueueAccessPortChangeCreateUndoAction undoAction = null;
                if (ChangeService != null && ChangeService.IsUndoEngineActive)
                {
                    // The undo action is created before InternalSetQueue so it captures the old
                    // queue, which undo restores.
                    undoAction = new QueueAccessPortChangeCreateUndoAction(this, Queue);
                }

                InternalSetQueue(queue);

                if (ChangeService != null && ChangeService.IsUndoEngineActive)
                {
                    ChangeService.UndoEngine.AddUndoAction(undoAction);
                }
            }
            finally
            {
                ChangeService?.EndTransaction();
            }
        }

        public override FilterKind FilterKind => FilterKind.QueueAccessBlock;

        public override FilterType FilterType => FilterType.IOFunction;

        /// <summary>
        /// <para>Gets a value indicating whether custom filter operation can be rerun in runtime due to forbidden operations.</para>
        /// <para>If value is true, <see cref="CustomFilterType.Execute"/> will be called until the function performs all operations.</para>
        /// </summary>
        public override bool CanRerun
        {
            // Queue blocks are never rerun by the runtime.
            get { return false; }
        }

        #region Serialization

        /// <summary>
        /// Returns null when the saved kind is not a member of QueueAccessKind.
        /// </summary>
        internal static IRepoItem FromGarmetra(ProgramModule parentModule, Garmetra.Struct desc)
        {
            QueueAccessKind kind;
            if (!Enum.TryParse(desc["Kind"].asEnum().SelectedIdent, out kind)) return null;

            string queueName = desc["Port"].asString().Value;
            var port = parentModule.ParentProgram.FindQueue(queueName);
            // A saved name that no longer resolves becomes a zombie placeholder that keeps the
            // name, e.g. "Q1" missing from the program gives a ZombieQueuePort named "Q1". The
            // placeholder name "<QueueName>" gives a null port instead.
            if (port == null && queueName != MissingQueueName)
            {
                port = new ZombieQueuePort(parentModule, queueName);
            }

            QueueAccessRepoItem result = null;
            // Each of the seven kinds maps to exactly one concrete block class, each built with
            // the resolved port.
            switch (kind)
            {
            case QueueAccessKind.Push:
                result = new QueuePushRepoItem(port);
                break;
            case QueueAccessKind.Pop:
                result = new QueuePopRepoItem(port);
                break;
            case QueueAccessKind.Peek:
                result = new QueuePeekRepoItem(port);
                break;
            case QueueAccessKind.Size:
                result = new QueueSizeRepoItem(port);
                break;
            case QueueAccessKind.Flush:
                result = new QueueFlushRepoItem(port);
                break;
            case QueueAccessKind.Pop_Timeout:
                result = new QueuePop_TimeoutRepoItem(port);
                break;
            case QueueAccessKind.Peek_Timeout:
                result = new QueuePeek_TimeoutRepoItem(port);
                break;
            }
            return result;
        }

        public override Garmetra.Struct ToGarmetra()
        {
            Garmetra.Struct queueAccessStruct = Garmetra.Type.Env.NewData(GarmetraTypeName).asStruct();
            // Stores the enum name, e.g. "Pop_Timeout", which FromGarmetra parses back with
            // Enum.TryParse.
            queueAccessStruct["Kind"].asEnum().SelectedIdent = AccessKind.ToString();
            // A block without a queue saves the placeholder, which FromGarmetra reads back as "no
            // queue".
            queueAccessStruct["Port"].asString().Value = (Queue != null) ? Queue.Name : MissingQueueName;
            return queueAccessStruct;
        }

        #endregion

        #region Port management

        /// <summary>
        /// The base exposes no ports; subclasses override these to add ports once a queue is set.
        /// </summary>
        protected override System.Collections.Generic.IList<IRepoInput> InternalGetInputs()
        {
            return EmptyInputs;
        }

        protected override System.Collections.Generic.IList<IRepoOutput> InternalGetOutputs()
        {
            return EmptyOutputs;
        }

        public override bool IsValid
        {
            get
            {
                // An assigned queue that is invalid, such as a zombie whose IsValid is always
                // false, makes the block invalid. A null queue defers to the base rule.
                if (Queue != null && !Queue.IsValid) return false;
                return base.IsValid;
            }
        }
        #endregion

        /// <summary>
        /// Queue blocks take their types from the queue, so a user type change needs no handling
        /// here.
        /// </summary>
        protected internal override void ChangeUserType(PinDataType oldType, PinDataType newType)
        {
        }

        public override string Category
        {
            get { return "Basic::Queues"; }
        }

        public override string LibraryCategoryName
        {
            get { return "Standard Library"; }
        }

        public ProgramModel ParentProgram
        {
            get
            {
                // Null while the block has no instance.
                return instance?.ParentProgram;
            }
        }

        public QueueAccessRepoItem FindSibling(ProgramModel clonedModel)
        {
            if (instance == null)
            {
                // The sibling is found through the instance, so an uninstanced definition has
                // nothing to search from.
                throw new CSyst.InvalidOperationException("Unable to find model sibling of not instanced queue access block definition.");
            }
            return (QueueAccessRepoItem)instance.FindSibling(clonedModel).FilterType;
        }

        public override Image Icon16
        {
            get { return icon16; }
        }

        public override Image Icon24
        {
            get
            {
                // Built on first request and cached in a static field, so the resize runs at most
                // once for all blocks unless icon48 failed to load.
                if (icon24 == null && icon48 != null)
                    icon24 = BitmapResizer.ResizeBitmap(icon48, 24, 24);
                return icon24;
            }
        }

        public override Image Icon32
        {
            get
            {
                if (icon32 == null && icon48 != null)
                    icon32 = BitmapResizer.ResizeBitmap(icon48, 32, 32);
                return icon32;
            }
        }

        public override Image Icon48
        {
            get { return icon48; }
        }

        internal void OnBeforeQueueRemoved(GlobalParameterBase parameter)
        {
            // Clearing goes through SetQueue so the removal of the queue from this block is
            // undoable along with the queue deletion.
            if (Queue == parameter) SetQueue(null);
        }

        internal void OnQueueModified(GlobalParameterBase parameter)
        {
            if (Queue == parameter)
            {
                // The queue's type or properties may have changed, so the instance is resynced to
                // pick up new port types.
                ResyncInstance();
            }
        }

        protected QueuePort FindSiblingQueue(FilterInstance newInstance)
        {
            // Maps the current queue to its counterpart in the new instance's program; a null
            // queue stays null, and a zombie may be cloned there by its own FindSibling.
            return Queue != null ? (QueuePort)Queue.FindSibling(newInstance.ParentProgram) : null;
        }
    }

    /// <summary>
    /// Represents queue access block input.
    /// </summary>
    public class QueueAccessInput : IRepoInput
    {
        /// <summary>
        /// Ports read the queue through the parent on every access, so they follow later queue
        /// changes without being rebuilt.
        /// </summary>
        private readonly QueueAccessRepoItem parent;

        internal QueueAccessInput(QueueAccessRepoItem parent)
        {
            if (parent == null) throw new ArgumentNullException("parent");
            this.parent = parent;
        }

        private QueuePort Queue
        {
            get { return parent.Queue; }
        }

        public string Name
        {
            get { return "inValue"; }
        }

        public Garmetra.Data DefaultData
        {
            get
            {
                // With no queue or an invalid type there is no type to build a value from, so a
                // Garmetra null is returned.
                if (!Type.IsValid) return new Garmetra.Null();
                return Type.ToGarmetraType().NewData();
            }
        }

        public bool IsMandatory
        {
            get { return false; }
        }

        public bool IsExpandedByDefault
        {
            get { return false; }
        }

        public bool AllowedSingleton
        {
            get { return false; }
            set { }
        }

        public bool RequiresConditionalData
        {
            get { return false; }
            set { }
        }

        public PortPropertyName Property
        {
            get { return PortPropertyName.Empty; }
        }

        public string Tip
        {
            get { return Queue != null ? Queue.Name : string.Empty; }
        }

        public PinDataType Type
        {
            get
            {
                // The input accepts single items, so its type is the queue's element type, not the
                // queue's array type.
                if (Queue == null) return PinDataType.UnknownType;
                return Queue.ItemsType;
            }
        }

        public bool IsValid
        {
            get { return Queue != null && Queue.IsValid; }
        }

        public PortDefaultHiddenState DefaultHiddenState
        {
            get { return PortDefaultHiddenState.Visible; }
        }

        public IRepoPort GetCounterpartInOtherRepoItem(IRepoItem repoItem)
        {
            // Matches by the fixed name "inValue"; First throws if the other item has no such
            // input.
            return repoItem.Inputs.First(inp => inp.Name == Name);
        }
    }

    /// <summary>
    /// Represents queue access output port.
    /// </summary>
    public class QueueAccessOutput : IRepoOutput
    {
        /// <summary>
        /// Parent repo item.
        /// </summary>
        protected readonly QueueAccessRepoItem parent;

        internal QueueAccessOutput(QueueAccessRepoItem parent)
        {
            if (parent == null) throw new ArgumentNullException("parent");
            this.parent = parent;
        }

        /// <summary>
        /// Queue.
        /// </summary>
        protected QueuePort Queue
        {
            get { return parent.Queue; }
        }


        /// <summary>
        /// Gets parent counterpart in other repoitem.
        /// </summary>
        public IRepoPort GetCounterpartInOtherRepoItem(IRepoItem repoItem)
        {
            return repoItem.Outputs.First(output => output.Name == Name);
        }

        public string Name
        {
            get { return "outValue"; }
        }

        public virtual PinDataType Type
        {
            get
            {
                // The queue's data type is an array type, so removing one array level gives the
                // type of a single item that is read out.
                if (Queue != null && Queue.DataType.IsValid) return Queue.DataType.StripArrayLevels(1);
                return PinDataType.UnknownType;
            }
        }

        public bool IsValid
        {
            get { return Queue != null && Queue.IsValid; }
        }

        public bool IsDiagnostic
        {
            get { return false; }
        }

        public string[] PortsExpandedByDefault
        {
            // A new empty array is returned on each call.
            get { return new string[0]; }
        }

        public PortPropertyName Property
        {
            get { return PortPropertyName.Empty; }
        }

        public string Tip
        {
            get { return string.Empty; }
        }

        public PortDefaultHiddenState DefaultHiddenState
        {
            get { return PortDefaultHiddenState.Visible; }
        }
    }

    /// <summary>
    /// Queue Pop filter type.
    /// </summary>
    public class QueuePopRepoItem : QueueAccessRepoItem
    {
        /// <summary>
        /// Output port.
        /// </summary>
        private QueueAccessOutput outputPort;

        public QueuePopRepoItem(QueuePort port) : base(port)
        {
            // Builds the output port for the queue passed to the base constructor; this must run
            // after the base constructor has set port.
            SyncToQueuePortChange();
        }

        protected override void SyncToQueuePortChange()
        {
            // With no queue the block shows no output, and InternalGetOutputs falls back to the
            // shared empty list.
            if (Queue == null)
            {
                outputPort = null;
            }
            else
            {
                outputPort = new QueueAccessOutput(this);
            }
        }

        public override QueueAccessKind AccessKind
        {
            get { return QueueAccessKind.Pop; }
        }

        public override CustomFilterType Clone(FilterInstance newInstance)
        {
            if (newInstance == null)
            {
                throw new CSyst.ArgumentNullException("newInstance");
            }

            var item = new QueuePopRepoItem(FindSiblingQueue(newInstance));
            // The instance is set after construction because constructors do not receive it.
            item.instance = newInstance;
            return item;
        }

        protected override IList<IRepoOutput> InternalGetOutputs()
        {
            // A new list is built on each call around the one cached port object.
            if (outputPort != null) return new List<IRepoOutput> { outputPort };
            else return base.InternalGetOutputs();
        }

        public override string Name
        {
            get { return "Queue_Pop"; }
        }

        public override string Tip
        {
            get { return TR.Tr("Removes and returns an element from the front of a queue, effectively reducing its size by one. Blocks if queue is empty."); }
        }
    }

    /// <summary>
    /// Queue Peek filter type.
    /// </summary>
    class QueuePeekRepoItem : QueuePopRepoItem
    {
        /// <summary>
        /// Peek reuses Pop's port handling unchanged and differs only in kind, name, tip and clone
        /// type.
        /// </summary>
        public QueuePeekRepoItem(QueuePort port) : base(port) { }

        public override QueueAccessKind AccessKind
        {
            get { return QueueAccessKind.Peek; }
        }

        public override CustomFilterType Clone(FilterInstance newInstance)
        {
            if (newInstance == null)
            {
                throw new CSyst.ArgumentNullException("newInstance");
            }

            var item = new QueuePeekRepoItem(FindSiblingQueue(newInstance));
            item.instance = newInstance;

            return item;
        }

        public override string Name
        {
            get { return "Queue_Peek"; }
        }

        public override string Tip
        {
            get { return TR.Tr("Returns an element from the front of a queue without removing it. Blocks if queue is empty."); }
        }
    }

    /// <summary>
    /// Queue timeout output type.
    /// </summary>
    public class QueueAccessOutput_Timeout : QueueAccessOutput
    {
        /// <summary>
        /// Used by the timeout kinds, whose output may carry no value.
        /// </summary>
        public QueueAccessOutput_Timeout(QueueAccessRepoItem parent) : base(parent) { }

        public override PinDataType Type
        {
            // Takes the element type computed by the base and makes it conditional.
            get { return base.Type.MakeConditionalType(); }
        }
    }
}
