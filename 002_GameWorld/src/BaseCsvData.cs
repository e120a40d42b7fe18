/*
 * An empty class with no members, data or behaviour of its own.
 */
using UnityEngine;

public class BaseCsvData
{
}
