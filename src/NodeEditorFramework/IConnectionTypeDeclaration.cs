/*
 * Describes a connection type by identifier, System.Type and colour, plus texture names for its
 * input and output knobs.
 */
using System;
using UnityEngine;
namespace NodeEditorFramework
{
    public interface IConnectionTypeDeclaration
    {
        string Identifier { get; }
        Type Type { get; }
        Color Color { get; }
        string InKnobTex { get; }
        string OutKnobTex { get; }
    }
}
