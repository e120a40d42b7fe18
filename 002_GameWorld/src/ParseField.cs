/*
 * Field attribute whose Value string only this class can set.
 */
using System;

[AttributeUsage(AttributeTargets.Field)]
public class ParseField : Attribute { public string Value { get; private set; } }
