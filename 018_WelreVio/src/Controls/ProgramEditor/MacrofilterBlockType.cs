/*
 * Block flags. StartPorts combines Inputs and PrevRegisters (0x5), and EndPorts combines Outputs
 * and NextRegisters (0xA).
 */
using System;

namespace WelreVio.Controls.ProgramEditor
{
    [Flags]
    public enum MacrofilterBlockType
    {
        Inputs = 0x1,
        Outputs = 0x2,
        PrevRegisters = 0x4,
        NextRegisters = 0x8,
        StartPorts = Inputs | PrevRegisters,
        EndPorts = Outputs | NextRegisters,
    }
}
