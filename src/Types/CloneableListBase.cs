namespace SyteVia.API.Common.Types
{
	using System;
	using System.Collections.Generic;

	using SyteVia.API.Common.Interfaces;
	using SyteVia.API.Common.Serialization;

	[Serializable]
	public abstract class CloneableListBase<T> : SerializableListBase<T>
		, ICloneable
		, IDeepCloneable
		where T : class
	{
		#region constructors
		public CloneableListBase() : base() { }
		public CloneableListBase(int capacity) : base(capacity) { }
		public CloneableListBase(IEnumerable<T> items) : base(items) { }
		public CloneableListBase(IEnumerable<T> clone, bool deepCopy)
			: base()
		{
			// A null source leaves the list empty.
			if (clone != null)
			{
				if (deepCopy)
					DeepCopyFrom(clone);
				else
					CopyFrom(clone);
			}
		}
		#endregion

		#region Copy methods
		/// <summary>
		/// Shallow copy: copies references to items from clone; original clone not modified 
		/// </summary>
		/// <param name="o">item to clone data from</param>
		public virtual void CopyFrom(IEnumerable<T> o)
		{
			// This appends to the existing items without clearing them first.
			if (o != null)
				foreach (T i in o)
					base.Add(i);
		}
		/// <summary>
		/// Deep copy: copies new instances of items from clone; original clone not modified 
		/// </summary>
		/// <param name="o">clone source</param>
		public virtual void DeepCopyFrom(IEnumerable<T> o)
		{
			if (o != null)
			{
				foreach (T i in o)
				{
					// IDeepCloneable takes priority over ICloneable. Items that are neither,
					// including null items, are shared by reference. A clone that is not a T is
					// added as null.
					if (i is IDeepCloneable)
						base.Add((i as IDeepCloneable).DeepClone() as T);
					else if (i is ICloneable)
						base.Add((i as ICloneable).Clone() as T);
					else
						base.Add(i);
				}
			}
		}
		#endregion

		#region ICloneable Members
		public virtual object Clone()
		{
			// The runtime type is created so derived lists clone as themselves. Each derived type
			// therefore needs a parameterless constructor, which may be non-public.
			CloneableListBase<T> value = (CloneableListBase<T>)Activator.CreateInstance(this.GetType(), true);
			value.CopyFrom(this);
			return value;
		}
		#endregion
		#region IDeepCloneable Members
		public virtual object DeepClone()
		{
			CloneableListBase<T> value = (CloneableListBase<T>)Activator.CreateInstance(this.GetType(), true);
			value.DeepCopyFrom(this);
			return value;
		}
		#endregion
	}
}
