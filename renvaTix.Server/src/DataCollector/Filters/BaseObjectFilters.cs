/*
 * Decides whether an object from the object factory is filtered out. BaseObjectFilter holds three
 * lazily created collections: exclude types, include types, and a map from a type to a list of
 * BasePropertyFilter. Its Evaluate checks them in that order and asks the property filters only
 * about objects that were included. Both Evaluate methods return true to mean the object is
 * excluded.
 */
namespace renvaTix.Server.DataCollector.Filters
{
	using System;
	using System.Collections;
	using System.Reflection;
	using renvaTix.Server.DataCollector;

	[Serializable]
	public class BaseObjectFilter
	{
		/// <summary>
		/// Groups filters by the type they apply to. The first filter for a type creates its list
		/// and later ones are appended, so Evaluate runs them in the order they were added.
		/// </summary>
		public void AddPropertyConstraint(Type t, BasePropertyFilter f)
		{
			ArrayList al = (System.Collections.ArrayList)this.PropertyFilters[t];
			if (al == null)
			{
				al = new ArrayList();
				this.PropertyFilters.Add(t, al);
			}
			al.Add(f);
		}

		/// <summary>
		/// A ConstraintTypes value other than Include or Exclude is ignored.
		/// </summary>
		public void AddTypeConstraint(System.Type t, ConstraintTypes constraintType)
		{
			switch (constraintType)
			{
				case ConstraintTypes.Include:
				{
					this.IncludeTypes.Add(t);
					break;
				}
				case ConstraintTypes.Exclude:
				{
					this.ExcludeTypes.Add(t);
					break;
				}
				default:
					break;
			}
		}

		public void ClearPropertyContraints()
		{
			this.PropertyFilters.Clear();
		}

		/// <summary>
		/// An exclude match wins outright. Otherwise o must match an include type, either directly
		/// or through one of its contained types. With an empty IncludeTypes list nothing counts as
		/// included, so every object not already excluded is excluded. Included objects then face
		/// the property filters, and the first one that returns true ends the search.
		/// </summary>
		public bool Evaluate(IBaseObject o)
		{
			bool excluded = false;

			// First see if it should be explicitly excluded.
			foreach (Type t in this.ExcludeTypes)
			{
				if (t.IsInstanceOfType(o))
				{
					excluded = true;
					break;
				}
			}

			if (!excluded)
			{
				// Now see if it is one of the object types we are explicitly looking for.
				bool included = false;
				if ( this.IncludeTypes.Count > 0 )
				{
					foreach (Type t in this.IncludeTypes)
					{
						if (t.IsInstanceOfType(o))
						{
							included = true;
							break;
						}
					}

					// We must evaluate the contained types
					if (!included)
					{
						// Example: the include type is X, and o is not an X but reports a
						// contained type derived from X; IsAssignableFrom succeeds, so o is kept
						// for the property checks.
						ArrayList containedTypes = o.GetContainedTypes(true);
						foreach (Type t in this.IncludeTypes)
						{
							foreach (Type myType in containedTypes)
							{
								if (t.IsAssignableFrom(myType))
								{
									included = true;
									break;
								}
							}
							if (included)
								break;
						}
					}
				}

				// Now see if we have any property filters that we need to maintain.
				if (included)
				{
					// A filter list applies when its key is o's type or a base class or interface
					// of it, so several lists can apply to one object.
					foreach(Type t in this.PropertyFilters.Keys)
					{
						if (t.IsInstanceOfType(o))
						{
							// Evaluate this property type.
							ArrayList al = (ArrayList)this.PropertyFilters[t];
							foreach (BasePropertyFilter f in al)
							{
								excluded = f.Evaluate(o);
								if (excluded) break;
							}
						}
						if (excluded) break;
					}
				}
				else
				{
					excluded = true;
				}
			}

			return excluded;
		}

		public ArrayList IncludeTypes
		{
			get
			{
				if (this.m_IncludeTypes == null)
				{
					lock (this)
					{
						this.m_IncludeTypes = new ArrayList();
					}
				}
				return m_IncludeTypes;
			}
		}

		public ArrayList ExcludeTypes
		{
			get
			{
				if (this.m_ExcludeTypes == null)
				{
					lock (this)
					{
						this.m_ExcludeTypes = new ArrayList();
					}
				}
				return this.m_ExcludeTypes;
			}
		}

		internal Hashtable PropertyFilters
		{
			get
			{
				if (this.m_PropertyFilters == null) this.m_PropertyFilters = new Hashtable();
				return this.m_PropertyFilters;
			}
		}

		private ArrayList m_IncludeTypes;
		private ArrayList m_ExcludeTypes;
		private Hashtable m_PropertyFilters;
	}

	[Serializable]
	public class BasePropertyFilter
	{
		public string PropertyName
		{
			get { if (this.m_sPropertyName == null) this.m_sPropertyName = ""; return m_sPropertyName; }
			set { m_sPropertyName = value; }
		}

		public object PropertyValue
		{
			get { return m_oPropertyValue; }
			set { m_oPropertyValue = value; }
		}

		public ConstraintOperations ConstraintOperation
		{
			get { return m_eConstraintOperation; }
			set { m_eConstraintOperation = value; }
		}

		public ConstraintTypes ConstraintType
		{
			get { return m_eConstraintType; }
			set { m_eConstraintType = value; }
		}

		/// <summary>
		/// Evaluate this property filter.
		/// </summary>
		/// <param name="o">An IBaseObject.</param>
		public bool Evaluate(IBaseObject o)
		{
			bool excluded = false;

			// If the property cannot be read, or its value is null so Equals throws, the catch
			// makes an Include filter drop the object and an Exclude filter keep it.
			try
			{
				System.Type objectType = o.GetType().UnderlyingSystemType;

				// DeclaredOnly means the property must be declared on o's runtime type itself;
				// inherited properties are not found.
				object oPropertyValue = objectType.InvokeMember(
					this.PropertyName,
					BindingFlags.GetProperty|BindingFlags.DeclaredOnly|BindingFlags.Public|BindingFlags.NonPublic|BindingFlags.Instance,
					null,
					o,
					null);

				// Example: an Include filter with PropertyValue 5 keeps an object whose property
				// is 5 and drops one whose property is 6; an Exclude filter with 5 does the
				// opposite.
				if (oPropertyValue.Equals(this.PropertyValue))
				{
					if (this.ConstraintType == ConstraintTypes.Exclude)
					{
						excluded = true;
					}
				}
				else if (this.ConstraintType == ConstraintTypes.Include)
				{
					excluded = true;
				}

			}
			catch (System.Exception)
			{
				// probably didn't find a property
				if (this.ConstraintType == ConstraintTypes.Include)
				{
					excluded = true;
				}
			}

			return excluded;
		}
		private string m_sPropertyName;
		private object m_oPropertyValue;
		private ConstraintOperations m_eConstraintOperation = ConstraintOperations.Equals;
		private ConstraintTypes m_eConstraintType = ConstraintTypes.Include;
	}
}
