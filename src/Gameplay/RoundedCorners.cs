/*
 * Flags that combine with |, each a distinct power of two.
 */
using System;

namespace Gameplay
{
    [Flags]
    public enum RoundedCorners
    {
        None = 0,
        Top = 1,
        Right = 2,
        Bottom = 4,
        Left = 8,
        V_Left_Extra = 16,
        V_Right_Extra = 32
    }
}
