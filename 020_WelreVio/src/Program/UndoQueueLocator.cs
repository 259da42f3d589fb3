/*
 * Finds a queue port again by name for undo and redo instead of keeping the port object. It stores
 * the program, identifier and module name. GetQueue looks the queue up by identifier, or builds a
 * new zombie in the named module when the recorded port was a zombie.
 */
using System;

namespace WelreVio.Program
{
    /// <summary>
    /// Localizes the queue port.
    /// </summary>
    class UndoQueueLocator : IUndoPortLocator
    {
        private ProgramModel program;
        private string identifier;
        private string parentModule;
        private readonly bool isZombie;

        public UndoQueueLocator(QueuePort port)
        {
            if (port != null && (String.IsNullOrEmpty(port.Name) || port.ParentProgram == null))
            {
                throw new ArgumentException();
            }

            parentModule = port.ParentModule.Name;
            program = port.ParentProgram;
            identifier = port.Identifier;
            // Zombies are not looked up, since FindQueue resolves program queues by name; they are
            // rebuilt from the stored module name and identifier.
            isZombie = port is ZombieQueuePort;
        }

        public QueuePort GetQueue()
        {
            if (isZombie)
            {
                return new ZombieQueuePort(program.FindModuleByName(parentModule), identifier);
            }
            var queuePort = program.FindQueue(identifier);
            if (queuePort == null)
            {
                throw new InvalidOperationException(String.Format("Unable to locate global parameter with identifier \"{0}\".", identifier));
            }
            return queuePort;
        }

        public Port GetPort()
        {
            return GetQueue();
        }

        /// <summary>
        /// Equality and the hash use only program and identifier, so two locators for the same name
        /// in one program are equal.
        /// </summary>
        protected bool Equals(UndoQueueLocator other)
        {
            return other != null && program == other.program && identifier == other.identifier;
        }

        public override int GetHashCode()
        {
            return program.GetHashCode() ^ identifier.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as UndoQueueLocator);
        }
    }
}
