namespace SyteVia.API.Common.Serialization
{
	using System;
	using System.Collections.Generic;

	///<summary>
	///SerializableListBase is the XML-serializable list that the cloneable lists build on.
	///</summary>
	[Serializable]
	public abstract class SerializableListBase<T> : List<T>
	{
		#region constructors
		/// <summary>
		/// [Serializable] is not inherited, so each derived list needs its own attribute to be
		/// binary-serializable.
		/// </summary>
		public SerializableListBase() : base() { }
		public SerializableListBase(int capacity) : base(capacity) { }
		public SerializableListBase(IEnumerable<T> items) : base(items) { }
		#endregion
	}
}
