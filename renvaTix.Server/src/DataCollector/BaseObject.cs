/*
 * Helpers and data types for the object model's children and properties. BaseObjectHelpers finds
 * children by building a BaseObjectFilter that includes one type and passing it to the container's
 * GetChildren. Properties travel as BaseProperty records, tagged with a group and a writable flag
 * through two attributes. They are collected in BasePropertyDictionary, a string-keyed dictionary
 * that checks key and value types on insert, set, remove and validate.
 */
namespace renvaTix.Server.DataCollector
{
	using System;
	using System.Collections;
	using System.Reflection;
	using renvaTix.Server.DataCollector.Filters;

	//
	// BaseObjectHelpers
	//
	public class BaseObjectHelpers
	{
		// GetChildrenOfType
		public static System.Collections.IEnumerator GetChildrenOfType(IBaseObject container, Type type)
		{
			BaseObjectFilter filter = new BaseObjectFilter();
			filter.AddTypeConstraint(type, ConstraintTypes.Include);
			return container.GetChildren(filter).GetEnumerator();
		}

		// GetChildByTypeAndName
		public static IBaseObject GetChildByTypeAndName(IBaseObject container, Type childType, string name)
		{
			IEnumerator it = GetChildrenOfType(container, childType);

			IBaseObject childObject;
			while (it.MoveNext())
			{
				childObject = (IBaseObject)it.Current;
				// Each child is checked again with IsInstanceOfType, so only instances of
				// childType can match even if the filter yields other objects.
				if (childType.IsInstanceOfType(childObject))
				{
					// Names are compared with case-sensitive ordinal string equality, and the
					// first match is returned.
					if (childObject.Name == name)
					{
						return childObject;
					}
				}
			}
			// Having no match, including an empty child list, throws rather than returning null.
			throw new System.ApplicationException("Unable to find child of type " + childType + " with name " + name);
		}
	}

	// BaseProperty
	[Serializable]
	public class BaseProperty
	{
		public string		GroupName;
		public string		PropertyName;
		public object		Value;
		public bool			Writable;

		public BaseProperty() { }
		public BaseProperty(string propertyName, object val) {PropertyName = propertyName; Value = val;}
	}

	/// <summary>
	/// AllowMultiple lets one property carry several group names.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property, AllowMultiple = true)] // multiuse attribute.
	public class PropertyGroupAttribute : System.Attribute
	{
		public string		PropertyGroupName = "";
		public PropertyGroupAttribute(string strGroupName)
		{
			PropertyGroupName = strGroupName;
		}
	}

	[AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
	public class PropertyWritableAttribute : System.Attribute 
	{
		public PropertyWritableAttribute()
		{
		}
	}

	//
	// BasePropertyDictionary
	//
	public class BasePropertyDictionary : DictionaryBase
	{
		public BasePropertyDictionary()
			{ }

		public BasePropertyDictionary(BaseProperty[] arr)
		{
			Add(arr);
		}

		public BaseProperty this[string key]
		{
			get
			{
				return((BaseProperty)Dictionary[key]);
			}
			set
			{
				Dictionary[key] = value;
			}
		}

		public ICollection Keys
		{
			get {return(Dictionary.Keys);}
		}

		public ICollection Values
		{
			get {return(Dictionary.Values);}
		}

		public void Add(BaseProperty value)
		{
			// The key is PropertyName and the indexer is used, so a second property with the same
			// name replaces the first instead of throwing.
			this[value.PropertyName] = value;
		}

		public void Add(BaseProperty[] value)
		{
			foreach(BaseProperty prop in value)
			{
				Add(prop);
			}
		}

		public BasePropertyDictionary Clone()
		{
			// The clone is a new dictionary holding the same BaseProperty instances, so changing a
			// Value through the clone also changes the original.
			return(new BasePropertyDictionary(GetBasePropertyArray()));
		}

		public bool Contains(string key)
		{
			return(Dictionary.Contains(key));
		}

		public void Remove(string key)
		{
			Dictionary.Remove(key);
		}

		public BaseProperty[] GetBasePropertyArray()
		{
			// The array is sized from Count, and its order follows the Hashtable's enumeration
			// rather than insertion order.
			BaseProperty[] arr = new BaseProperty[Count];
			Values.CopyTo(arr, 0);
			return(arr);
		}

		protected override void OnInsert(Object key, Object value)
		{
			// The checks compare exact types, so a BaseProperty subclass or a non-string key is
			// rejected with ArgumentException.
			if (key.GetType() != typeof(System.String))
				throw new ArgumentException("key must be of type string.", "key");
			if (value.GetType() != typeof(BaseProperty))
				throw new ArgumentException("value must be of type BaseProperty.", "value");
		}

		protected override void OnRemove(Object key, Object value) 
		{
			if (key.GetType() != typeof(System.String))
				throw new ArgumentException("key must be of type string.", "key");
		}

		protected override void OnSet(Object key, Object oldValue, Object newValue) 
		{
			if (key.GetType() != typeof(System.String))
				throw new ArgumentException("key must be of type string.", "key");
			if (newValue.GetType() != typeof(BaseProperty))
				throw new ArgumentException("newValue must be of type BaseProperty.", "newValue");
		}

		protected override void OnValidate(Object key, Object value)
		{
			if (key.GetType() != typeof(System.String))
				throw new ArgumentException("key must be of type string.", "key");
			if (value.GetType() != typeof(BaseProperty))
				throw new ArgumentException("value must be of type BaseProperty.", "value");
		}
	}

	//
	// BaseObjectBasicProperties
	//
	[Serializable]
	public class BaseObjectBasicProperties
	{
		public Uri				ID;
		public string			Name;
		public Uri				ParentID;
		public IBaseObject		Object;
	}
}
