/*
 * Lets an object report whether it snaps a given point.
 */
using System;
using System.Drawing;

namespace WelreVio.Controls.ProgramEditor
{
    internal interface ISnapable
    {
        Boolean SnapsPoint(Point point);
    }
}
