/*
 * Holds one cell's parsed components as an ordered list of enum keys, each paired with its string
 * values, which callers can enumerate directly; the cell counts as empty when no key is an
 * ItemType.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class ParsedCell : IEnumerable<KeyValuePair<Enum, List<string>>> {

	public ParsedCell() {
		CellComponents = new List<KeyValuePair<Enum, List<string>>> ();
	}

	IEnumerator IEnumerable.GetEnumerator() {
		return CellComponents.GetEnumerator();
	}

	#region Properties
	public List<KeyValuePair<Enum, List<string>>> CellComponents {
		get;
		set;
	}

	public int Count {
		get { return CellComponents.Count; }
	}
	#endregion

	#region IEnumerable implementation

	public IEnumerator<KeyValuePair<Enum, List<string>>> GetEnumerator ()
	{
		return CellComponents.GetEnumerator ();
	}
	#endregion

	/// <summary>
	/// Keys of any other enum type don't count, so a cell with no components, or only non-ItemType
	/// ones, returns true.
	/// </summary>
	public bool IsEmptyCell() {
		return !CellComponents.Any(kvp => kvp.Key is ItemType);
	}

	#region implemented abstract members of Object

	public override string ToString ()
	{
		return string.Format ("[ParsedCell: CellItems={0}, Count={1}]", CellComponents, Count);
	}

	#endregion
}
