using System.Collections.Generic;
using UnityEngine;

/// <summary>Defines an item whose behaivour depends on a family of items sharing a common Leader.
/// T: Item type. Define your class as: "public class Fang : CompositeItem&lt;Fang&gt; {}"</summary>
public abstract class CompositeItem<T> : ItemBehaviour where T : CompositeItem<T>
{
  private List<T> elements;

  /// <summary>Gets the existing elements linked to this item as well. You may query them after "Activate()" execution.</summary>
  /// <value>The item.</value>
  public List<T> Elements
  {
    get
    {
      return this.Leader != this ? null : this.elements;
    }
    private set
    {
      this.elements = value;
    }
  }

  /// <summary>Gets the main item of this family.</summary>
  /// <value>The item.</value>
  protected T Leader { get; set; }

	/// <summary>EP1.7.</summary>
	public override void Activate(params string[] parameters)
	{
		base.Activate(parameters);
		
		// This item leads its own family until linked to another one.
		this.Leader = (T)(object)this;

		// Ensure this fang is an elemnt of its own, it's better to do it here than "Awake" because it can live several sessions.
		this.Elements.Clear();
		this.Elements.Add((T)(object)this);
	}

	/// <summary>EP1.0.</summary>
	protected override void Awake()
	{
		base.Awake();
		this.Elements = new List<T>();
	}
}
