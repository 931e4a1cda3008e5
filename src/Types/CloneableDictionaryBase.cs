using SyteVia.API.Common.Interfaces;
using SyteVia.API.Common.Serialization;
using System;
using System.Collections.Generic;
using System.Reflection;


namespace SyteVia.API.Common.Types
{

    /// <summary>
    /// Serializable dictionary base that supports shallow and deep cloning.
    /// </summary>
    [Serializable]
    public abstract class CloneableDictionaryBase<T, U> :
                                                   SerializableDictionaryBase<T, U>,
                                                   ICloneable, IDeepCloneable
    where U : class 

    {

        public CloneableDictionaryBase():base(){}


        public CloneableDictionaryBase( int capacity )
            : base( capacity )
        {
        }


        public CloneableDictionaryBase( IEqualityComparer<T> comparer )
            : base( comparer )
        {
        }


        public CloneableDictionaryBase( int capacity, IEqualityComparer<T> comparer )
            : base( capacity, comparer )
        {
        }


        public CloneableDictionaryBase( IDictionary<T, U> clone )
            : base( clone )
        {
        }


        public CloneableDictionaryBase( IDictionary<T, U> clone, IEqualityComparer<T> comparer )
                        : base( clone, comparer )
        {
        }


        /// <summary>
        /// Calls the parameterless base constructor, so the dictionary uses the default key
        /// comparer.
        /// </summary>
        public CloneableDictionaryBase( IDictionary<T, U> clone, bool deepCopy )
        {

            if ( clone != null )
            {
                if ( !deepCopy )

                    CopyFrom( clone );
                else

                    DeepCopyFrom( clone );
            }
        }


        public CloneableDictionaryBase( IDictionary<T, U> clone, bool deepCopy, IEqualityComparer<T> comparer )
                        : base( comparer )
        {

            if ( clone != null )
            {
                if ( !deepCopy )

                    CopyFrom( clone );
                else

                    DeepCopyFrom( clone );
            }
        }


        #region Virtuals


        /// <summary>
        /// CopiesFrom Argument, but does shallow copy only,most likely required by Subclasses
        /// with deep copies.
        /// </summary>
        public virtual void CopyFrom( IDictionary<T, U> o )
        {

            if ( o == null )

                return;

            foreach ( KeyValuePair<T, U> e in o )

                Add( e.Key, e.Value );
        }


        /// <summary>
        ///  Super simple approach: if the object satisfies the condition
        ///  (uh oh, cast!), we clone it by telling it so. Otherwise, we
        ///  don't deep copy it at all :( 
        /// </summary>
        public virtual void DeepCopyFrom( IDictionary<T, U> o )
        {

            if ( o == null )

                return;

            foreach ( KeyValuePair<T, U> e in o )
            {
                // A deep clone is tried before a shallow clone. If the clone is not a U, the "as"
                // cast stores null for that key.
                if ( e.Value is IDeepCloneable )

                    Add( e.Key, ( (IDeepCloneable)e.Value ).DeepClone() as U );

                else if ( e.Value is ICloneable )

                    Add( e.Key, ( (ICloneable)e.Value ).Clone() as U );

                else

                    Add( e.Key, e.Value );
            }
        }



        /// <summary>
        /// Creates a new instance with the same key comparer. The values are shared with this one.
        /// </summary>
        public virtual object Clone()
        {

            CloneableDictionaryBase<T, U> clone =
                                ( CloneableDictionaryBase<T, U> )CreateInstanceWithComparer();

            clone.CopyFrom( this );

            return clone;
        }


        public virtual object DeepClone()
        {

            CloneableDictionaryBase<T, U> clone =
                                ( CloneableDictionaryBase<T, U> )CreateInstanceWithComparer();

            clone.DeepCopyFrom( this );

            return clone;
        }


        /// <summary>
        /// Creates an empty instance of this type that uses the same key comparer, through its
        /// comparer constructor where it has one, else through its parameterless constructor.
        /// </summary>
        private object CreateInstanceWithComparer()
        {

            // Non-public constructors are searched too. A subclass with no comparer constructor
            // falls back to its parameterless one and gets the default comparer. If it has
            // neither, Activator throws MissingMethodException.
            ConstructorInfo comparerConstructor = GetType().GetConstructor( BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic,
                                null, new Type[] { typeof( IEqualityComparer<T> ) }, null );

            return comparerConstructor != null ? comparerConstructor.Invoke( new object[] { Comparer } ) : Activator.CreateInstance( GetType(), true );
        }



        #endregion
    }
}
