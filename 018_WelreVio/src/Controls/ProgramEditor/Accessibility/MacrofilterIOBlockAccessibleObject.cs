/*
 * Extends the block accessible object with the BlockType of a MacrofilterIOBlock, keeping a typed
 * reference so no cast is needed on each read.
 */
using System.Windows.Forms;

namespace WelreVio.Controls.ProgramEditor.Accessibility
{
  internal class MacrofilterIOBlockAccessibleObject : BlockAccessibleObject
  {
    private MacrofilterIOBlock ioBlock;

    public MacrofilterBlockType BlockType => ioBlock.BlockType;

    public MacrofilterIOBlockAccessibleObject(MacrofilterIOBlock block, Control ownerControl) : base(block, ownerControl)
    {
      ioBlock = block;
    }
  }
}
