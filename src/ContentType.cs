using System;

/// <summary>Defines a match.</summary>
[Serializable]
public class ContentType : IEquatable<ContentType>
{
	/// <summary>The main type.</summary>
	[UnityEngine.SerializeField]
	private MainContentType mainType;

	/// <summary>The sub type.</summary>
	[UnityEngine.SerializeField]
	private SubContentType subType;

	/// <summary>Initializes a new instance of the <see cref="ContentType"/> class.</summary>
	/// <param name="contentType">An existing content type to copy.</param>
	public ContentType(ContentType contentType) : this(contentType.MainType, contentType.SubType)
	{
	}
	
	/// <summary>Initializes a new instance of the <see cref="ContentType"/> class.</summary>
	/// <param name="mainType">Main type.</param>
	/// <param name="subType">Sub type.</param>
	public ContentType(MainContentType mainType, SubContentType subType)
	{
		MainType = mainType;
		SubType = subType;
	}

	/// <summary>Gets the none type.</summary>
	public static ContentType None
	{
		get
		{
			return new ContentType(MainContentType.None, SubContentType.None);
		}
	}

	/// <summary>Gets the main type.</summary>
	public MainContentType MainType
	{
		get
		{
			return this.mainType;
		}
		private set
		{
			this.mainType = value;
		}
	}

	/// <summary>Gets the sub type.</summary>
	public SubContentType SubType
	{
		get
		{
			return this.subType;
		}
		private set
		{
			this.subType = value;
		}
	}

	#region implemented abstract members of Equals

	/// <summary>Serves as a hash function for a <see cref="ContentType"/> object.</summary>
	/// <returns>A hash code for this instance.</returns>
	public override int GetHashCode()
	{
		return (int)this.MainType ^ (int)this.SubType;
	}

	/// <summary>Determines whether the specified <see cref="System.Object"/> is equal to the current <see cref="ContentType"/>.</summary>
	/// <returns><c>true</c> if the specified <see cref="System.Object"/> is equal to the current
	/// <see cref="ContentType"/>; otherwise, <c>false</c>.</returns>
	/// <param name="obj">The <see cref="System.Object"/> to compare with the current <see cref="ContentType"/>.</param>
	public override bool Equals(object obj)
	{
		ContentType other = obj as ContentType;
		
		if (other != null)
		{
			return this.Equals(other);
		}
		
		return false;
	}

	/// <summary>Indicates whether the current object is equal to another object of the same type.</summary>
	/// <returns>
	///   <c>true</c> if the current object is equal to the other parameter; otherwise, <c>false</c>.
	/// </returns>
	/// <param name="other">An object to compare with this object.</param>
	public bool Equals(ContentType other)
	{
		if (other == null)
		{
			return false;
		}
		
		return this.MainType == other.MainType && this.subType == other.subType;
	}
	#endregion
	
	/// <summary>Returns a <see cref="System.String"/> that represents the current <see cref="ContentType"/>.</summary>
	/// <returns>A <see cref="System.String"/> that represents the current <see cref="ContentType"/>.</returns>
	public override string ToString()
	{
		return string.Format("[MainType={0}, SubType={1}]", this.MainType, this.SubType);
	}

	#region implemented abstract operators
	public static bool operator==(ContentType a, ContentType b)
	{
		// If both are null, or both are same instance, return true.
		if (System.Object.ReferenceEquals(a, b))
		{
			return true;
		}
		
		// If one is null, but not both, return false.
		if (((object)a == null) || ((object)b == null))
		{
			return false;
		}
		
		// Return true if the fields match:
		return a.Equals(b);
	}
	
	public static bool operator!=(ContentType a, ContentType b)
	{
		// If both are null, or both are same instance, return false.
		if (System.Object.ReferenceEquals(a, b))
		{
			return false;
		}
		
		// If one is null, but not both, return true.
		if (((object)a == null) || ((object)b == null))
		{
			return true;
		}
		
		// Return true if the fields differ:
		return !a.Equals(b);
	}
	#endregion
}
