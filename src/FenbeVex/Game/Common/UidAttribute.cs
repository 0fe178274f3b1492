/*
 * Unity property attribute for fields or properties that records a uid kind (base-36 or UUID) and
 * a format string, both fixed at construction.
 */
using System;
using UnityEngine;

namespace FenbeVex.Game.Common
{
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class UidAttribute : PropertyAttribute
    {
        public readonly UidType Type;
        public readonly string Format;

        public enum UidType
        {
            Base36,
            Uuid
        }

        public UidAttribute(UidType type, string format)
        {
            Type = type;
            Format = format;
        }
    }
}
