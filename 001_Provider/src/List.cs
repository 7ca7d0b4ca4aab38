/*
 * Declares an empty, non-generic class named List with no members; it does not clash with List<T>,
 * which takes a type argument.
 */
using UnityEngine;
using System.Collections.Generic;

public class List
{
}
