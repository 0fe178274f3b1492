/*
 * Node editor enums for connection drawing, node sides and context types. Also a struct that pairs
 * a canvas Type with its display string.
 */
using System;
namespace NodeEditorFramework
{
    public enum ConnectionDrawMethod { Bezier, StraightLine }
    public enum NodeSide { Bottom = 1, Top = 3, Right = 2, Left = 4 }
    public enum ContextType { Node, Canvas, Toolbar }
    public struct NodeCanvasTypeData
    {
        public string DisplayString;
        public Type CanvasType;
    }
}
