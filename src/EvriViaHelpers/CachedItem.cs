using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Storage;

namespace EvriVia.Helpers
{
	/// <summary>
	/// Represents an item whose value is only updated at a fixed frequency.
	/// </summary>
	public abstract class CachedItem<T>
	{
		/// <summary>
		/// Whether or not this has ever been updated.
		/// </summary>
		private bool m_HasBeenUpdated = false;
		/// <summary>
		/// How frequently to update this cached value.
		/// </summary>
		private TimeSpan m_UpdateFrequency = TimeSpan.FromSeconds( 1.0 );
		/// <summary>
		/// The last time this value was updated.
		/// </summary>
		private TimeSpan m_LastUpdateTime = TimeSpan.Zero;
		/// <summary>
		/// The cached item.
		/// </summary>
		protected T m_Value;

		/// <summary>
		/// Gets the current fresh (as often as the UpdateFrequency specifies) value.
		/// </summary>
		public T GetValue()
		{
			// Wall-clock UTC ticks, not game time, so the interval keeps running while the game is
			// paused or not updated.
			TimeSpan UpdateTime = new TimeSpan(DateTime.UtcNow.Ticks);
			bool bUpdate = false;

			// The first call always refreshes, whatever the frequency, so m_Value is never
			// returned before UpdateValue has run once.
			if( m_HasBeenUpdated == false )
			{
				// Never updated
				bUpdate = true;
				m_HasBeenUpdated = true;
			}
			else if( UpdateTime - this.m_LastUpdateTime >= m_UpdateFrequency )
			{
				bUpdate = true;
			}

			if( bUpdate == true )
			{
				// UpdateValue runs before the timestamp is stored; if it throws, the last update
				// time stays old and the next call tries again.
				UpdateValue();
				m_LastUpdateTime = UpdateTime;
			}

			return this.m_Value;
		}

		/// <summary>
		/// Forces the cached value to be updated.
		/// </summary>
		public void ForceUpdate()
		{
			// Resets the interval too, so the next GetValue will not refresh again until a full
			// UpdateFrequency has passed.
			TimeSpan UpdateTime = new TimeSpan(DateTime.UtcNow.Ticks);
			this.m_HasBeenUpdated = true;
			this.m_LastUpdateTime = UpdateTime;
			UpdateValue();
		}

		/// <summary>
		/// Updates <see cref="m_Value"/> with the latest value.
		/// </summary>
		protected abstract void UpdateValue();

		/// <summary>
		/// How long the cached value should last for.
		/// </summary>
		public TimeSpan UpdateFrequency
		{
			get
			{
				return this.m_UpdateFrequency;
			}
			set
			{
				this.m_UpdateFrequency = value;
			}
		}
	}
}
