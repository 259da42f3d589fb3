// Stand-in for ScintillaNET: the enumerations the studio sets.
using System;

namespace ScintillaNET
{
    public enum WrapMode
    {
        None = 0,
        Word = 1,
        Char = 2,
        Whitespace = 3
    }

    public enum IndentView
    {
        None = 0,
        Real = 1,
        LookForward = 2,
        LookBoth = 3
    }

    public enum MarginType
    {
        Symbol = 0,
        Number = 1,
        BackColor = 2,
        ForeColor = 3,
        Text = 4,
        RightText = 5
    }

    public enum MarkerSymbol
    {
        Circle = 0,
        RoundRect = 1,
        Arrow = 2,
        SmallRect = 3,
        ShortArrow = 4,
        Empty = 5,
        ArrowDown = 6,
        Minus = 7,
        Plus = 8,
        Background = 22
    }

    public enum IndicatorStyle
    {
        Plain = 0,
        Squiggle = 1,
        TT = 2,
        Diagonal = 3,
        Strike = 4,
        Hidden = 5,
        Box = 6,
        RoundBox = 7,
        StraightBox = 8,
        Dash = 9,
        Dots = 10
    }

    [Flags]
    public enum UpdateChange
    {
        Content = 1,
        Selection = 2,
        VScroll = 4,
        HScroll = 8
    }
}
