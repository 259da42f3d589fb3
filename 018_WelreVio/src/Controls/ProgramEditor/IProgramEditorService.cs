/*
 * Contract for an editor service that can be active and can be deactivated, optionally by force.
 */
using System;

namespace WelreVio.Controls.ProgramEditor
{
    public interface IProgramEditorService
    {
        event Action IsActiveChanged;
        Boolean IsActive { get; }
        Boolean Deactivate(Boolean force);
    }
}
