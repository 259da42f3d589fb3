/*
 * Undo actions for editing a program's queues, modules and start macrofilter. Each action records
 * what it needs when it is constructed, mostly names, paths and locator objects rather than live
 * references. When Undo or Redo runs, it finds the target again and throws
 * InvalidOperationException if it is gone. The edit actions share one pattern: a private Swap
 * applies the stored state, then stores the state it replaced, so Undo and Redo both call Swap and
 * must alternate. Create/remove pairs share a base class and differ only in which direction Undo
 * and Redo go.
 */
using System;
using System.Collections.Generic;
using WelreVio.UndoEngine;
using WelreVio.Program;
using WelreVio.Repository;


namespace WelreVio.Program
{
	/// <summary>
	/// Undo removes the queue and Redo creates it again through the base class;
	/// QueueRemoveUndoAction is the mirror image.
	/// </summary>
	internal class QueueCreateUndoAction : QueueCreateRemoveUndoAction
	{
		public QueueCreateUndoAction(QueuePort parameter) : base(parameter)
		{
		}


		public override string Name => "Create Queue";


		public override object Undo()
		{
			return Remove();
		}


		public override object Redo()
		{
			return Create();
		}
	}


	internal class QueueRemoveUndoAction : QueueCreateRemoveUndoAction
	{
		public QueueRemoveUndoAction(QueuePort parameter) : base(parameter)
		{
		}


		public override string Name => "Remove Queue";


		public override object Redo()
		{
			return Remove();
		}


		public override object Undo()
		{
			return Create();
		}
	}


	/// <summary>
	/// Holds one side of a queue edit: newName is the name to look the queue up by, and prevName
	/// with the remaining fields are the properties to apply; each Swap exchanges them with the
	/// queue's current values.
	/// </summary>
	internal class QueueChangeUndoAction : UndoAction
	{
		private string prevName;
		private string newName;
		private UndoProgramModuleLocator parentModule;
		private GlobalParameterAccess access;
		private string dataType;
		private Garmetra.Data defaultData;
		private int maxQueueSize;


		public QueueChangeUndoAction(QueuePort port, string newName)
		{
			prevName = port.Name;
			this.newName = newName;
			parentModule = new UndoProgramModuleLocator(port.ParentModule);
			access = port.Access;
			// The data type is kept as its full type expression string and turned back into a
			// PinDataType when Swap applies it.
			dataType = port.DataType.GetFullTypeExpression();
			// The default value is taken through Clone rather than held as the port's own object.
			defaultData = port.DefaultData.Clone();
			maxQueueSize = port.MaxQueueSize;
		}


		private object Swap()
		{
			// The queue is looked up by the name it has now, which after the first Swap is the
			// name this action last applied.
			QueuePort port = parentModule.GetProgram().FindExternal(newName) as QueuePort;
			if (port == null)
			{
				throw new InvalidOperationException(string.Format("Unable to locate queue \"{0}\".", newName));
			}

			// The current properties are read before SetProperties overwrites them, so they can
			// become the stored state for the reverse step.
			UndoProgramModuleLocator tmpParentModule = new UndoProgramModuleLocator(port.ParentModule);
			GlobalParameterAccess tmpAccess = port.Access;
			string tmpDataType = port.DataType.GetFullTypeExpression();
			Garmetra.Data tmpDefaultData = port.DefaultData.Clone();
			int tmpMaxQueueSize = port.MaxQueueSize;

			port.SetProperties(prevName, parentModule.GetModule(), access, new PinDataType(dataType), defaultData, maxQueueSize);

			// Example: renaming Q1 to Q2 stores prevName=Q1 and newName=Q2; Undo finds Q2, names
			// it Q1, then stores prevName=Q2 and newName=Q1, so Redo finds Q1 and restores Q2.
			prevName = newName;
			newName = port.Name;
			parentModule = tmpParentModule;
			access = tmpAccess;
			dataType = tmpDataType;
			defaultData = tmpDefaultData;
			maxQueueSize = tmpMaxQueueSize;

			return port;
		}


		public override string Name => "Edit Queue";


		public override object Undo()
		{
			return Swap();
		}


		public override object Redo()
		{
			return Swap();
		}
	}


	/// <summary>
	/// Moves a queue between parent modules; the queue name stays fixed because only the module
	/// changes, and the module field holds the module the next Swap moves the queue to.
	/// </summary>
	internal class QueueInternalModuleChangeUndoAction : UndoAction
	{
		private UndoProgramModuleLocator module;
		private readonly string queueName;


		public QueueInternalModuleChangeUndoAction(QueuePort queuePort)
		{
			module = new UndoProgramModuleLocator(queuePort.ParentModule);
			queueName = queuePort.Name;
		}


		private object Swap()
		{
			QueuePort port = module.GetProgram().FindQueue(queueName);
			if (port == null)
			{
				throw new InvalidOperationException(string.Format("Unable to locate queue \"{0}\".", queueName));
			}

			UndoProgramModuleLocator tmpParentModule = new UndoProgramModuleLocator(port.ParentModule);
			port.InternalSetModule(module.GetModule());
			module = tmpParentModule;

			// Listeners are notified only after the module has been swapped, so they see the queue
			// already in its new module.
			port.ParentProgram.ChangeService.OnQueueChanged(port);

			return port;
		}


		public override string Name => "Change Queue Parent Module";


		public override object Undo()
		{
			return Swap();
		}


		public override object Redo()
		{
			return Swap();
		}
	}


	/// <summary>
	/// Switches which queue a queue access block instance points at; the queue locator may be null,
	/// meaning the block had no queue.
	/// </summary>
	internal class QueueAccessPortChangeCreateUndoAction : UndoAction
	{
		private UndoInstanceLocator instance;
		private UndoQueueLocator queue;


		public QueueAccessPortChangeCreateUndoAction(QueueAccessRepoItem desc, QueuePort queue)
		{
			// A locator needs the instance, so descriptions with no instance are rejected at
			// construction instead of failing on the first Undo.
			if (desc.Instance == null)
			{
				throw new ArgumentException("Queue access block description without instance passed to undo locator.");
			}
			instance = new UndoInstanceLocator(desc.Instance);

			this.queue = queue != null ? new UndoQueueLocator(queue) : null;
		}


		/// <summary>
		/// Resolves the instance again through its locator and checks that it still carries a queue
		/// access description.
		/// </summary>
		protected QueueAccessRepoItem GetDesc()
		{
			FilterInstance inst = instance.GetInstance();

			QueueAccessRepoItem desc = inst.FilterType as QueueAccessRepoItem;
			if (desc == null)
			{
				throw new InvalidOperationException(string.Format("Instance \"{0}\" is not a queue access block.", inst.FullLocationDescription));
			}

			return desc;
		}


		private object Swap()
		{
			QueueAccessRepoItem desc = GetDesc();
			QueuePort tmpQueuePort = queue?.GetQueue();
			// The block's current queue is captured before InternalSetQueue replaces it; a missing
			// queue on either side is carried through the swap as a null locator.
			UndoQueueLocator tmpQueue = desc.Queue != null ? new UndoQueueLocator(desc.Queue) : null;
			desc.InternalSetQueue(tmpQueuePort);

			queue = tmpQueue;

			return desc;
		}


		public override string Name => "Change queue port";


		public override object Undo()
		{
			return Swap();
		}


		public override object Redo()
		{
			return Swap();
		}
	}


	/// <summary>
	/// Base for adding and removing a non-main program module; the module is found again by path,
	/// and the settings captured here are what Create builds a new module with.
	/// </summary>
	internal abstract class ProgramModuleCreateRemoveUndoAction : UndoAction
	{
		private ProgramModel program;
		private string path;

		private bool notLoaded;

		protected bool excludeFromExecutable;

		protected bool excludeFromGeneratedCode;

		protected string lastSavedPath;

		protected string passwordHash;


		public ProgramModuleCreateRemoveUndoAction(ProgramModule module)
		{
			if (module == null)
			{
				throw new ArgumentNullException("module");
			}
			// The main module and modules without a parent program cannot be added or removed this
			// way.
			if (module.ParentProgram == null || module.IsMain)
			{
				throw new ArgumentException("Invalid module for create remove undo action.");
			}

			program = module.ParentProgram;

			path = module.Path;
			lastSavedPath = module.LastFullPath;
			excludeFromExecutable = module.ExcludeFromExecutable;
			excludeFromGeneratedCode = module.ExcludeFromGeneratedCode;
			passwordHash = module.PasswordHash;
			// A module that was not loaded is recreated as a NotLoadedProgramModuleDummy, which
			// receives only the program and path.
			notLoaded = module is NotLoadedProgramModuleDummy;
		}


		protected object Create()
		{
			ProgramModule module;
			if (notLoaded)
			{
				module = new NotLoadedProgramModuleDummy(program, path);
			}
			else
			{
				module = new ProgramModule(program, path, lastSavedPath, excludeFromExecutable, excludeFromGeneratedCode, passwordHash);
			}
			program.AddModule(module);
			return module;
		}


		protected ProgramModule Remove()
		{
			ProgramModule module = program.FindModuleByPath(path);
			if (module == null)
			{
				throw new InvalidOperationException(string.Format("Unable to locate program module \"{0}\".", path));
			}
			module.Remove();
			return module;
		}
	}


	internal class ProgramModuleCreateUndoAction : ProgramModuleCreateRemoveUndoAction
	{
		public ProgramModuleCreateUndoAction(ProgramModule module) : base(module)
		{
		}

		public override string Name => "Add Program Module";


		public override object Redo()
		{
			return Create();
		}


		public override object Undo()
		{
			// The removed module's current settings are captured, so a later Redo recreates it
			// with any settings changed since it was added.
			ProgramModule module = Remove();
			excludeFromExecutable = module.ExcludeFromExecutable;
			excludeFromGeneratedCode = module.ExcludeFromGeneratedCode;
			lastSavedPath = module.LastFullPath;
			passwordHash = module.PasswordHash;
			return null;
		}
	}


	internal class ProgramModuleRemoveUndoAction : ProgramModuleCreateRemoveUndoAction
	{
		public ProgramModuleRemoveUndoAction(ProgramModule module) : base(module)
		{
		}


		public override string Name => "Remove Program Module";


		public override object Undo()
		{
			return Create();
		}


		public override object Redo()
		{
			// Redo returns null rather than the removed module.
			Remove();
			return null;
		}
	}


	/// <summary>
	/// Changes the path of a non-main module using the same Swap pattern as the queue edit, keyed
	/// by path. Example: a→b; Undo finds b, sets it to a, then stores prevPath=b and newPath=a.
	/// </summary>
	internal class ProgramModulePathChangeUndoAction : UndoAction
	{
		private ProgramModel program;
		private string prevPath;
		private string newPath;


		public ProgramModulePathChangeUndoAction(ProgramModule module, string newPath)
		{
			if (module == null || module.ParentProgram == null || module.IsMain || string.IsNullOrEmpty(module.Path))
			{
				throw new ArgumentException("Invalid module passed to module change undo action.");
			}
			if (string.IsNullOrEmpty(newPath))
			{
				throw new ArgumentException("Invalid new path passed to module change undo action.");
			}

			program = module.ParentProgram;
			prevPath = module.Path;
			this.newPath = newPath;
		}


		private object Swap()
		{
			ProgramModule module = program.FindModuleByPath(newPath);
			if (module == null || module.IsMain)
			{
				throw new InvalidOperationException(string.Format("Unable to locate program module \"{0}\".", newPath));
			}

			module.SetPath(prevPath);
			prevPath = newPath;
			// The path is read back from the module after SetPath, so the next Swap looks the
			// module up by the value it actually holds.
			newPath = module.Path;
			return module;
		}


		public override string Name => "Change Program Module";


		public override object Undo()
		{
			return Swap();
		}


		public override object Redo()
		{
			return Swap();
		}
	}


	/// <summary>
	/// Unlike the swap actions, both macrofilters are kept as locators; Undo and Redo each set one
	/// fixed target, so calling the same one twice sets the same macrofilter again.
	/// </summary>
	internal class StartMacrofilterChangeUndoAction : UndoAction
	{
		private UndoMacroLocator prevMacro;
		private UndoMacroLocator newMacro;


		public StartMacrofilterChangeUndoAction(Macrofilter prevMacro, Macrofilter newMacro)
		{
			this.prevMacro = new UndoMacroLocator(prevMacro);
			this.newMacro = new UndoMacroLocator(newMacro);
		}


		public override string Name => "Change Start Macrofilter";


		public override object Undo()
		{
			Macrofilter macro = prevMacro.GetMacro();
			macro.ParentProgram.SetStartMacrofilter(macro);
			return macro;
		}


		public override object Redo()
		{
			Macrofilter macro = newMacro.GetMacro();
			macro.ParentProgram.SetStartMacrofilter(macro);
			return macro;
		}
	}
}
