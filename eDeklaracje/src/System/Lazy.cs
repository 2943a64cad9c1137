using System.Diagnostics;

namespace System
{
	/// <summary>
	/// Provides support for lazy initialization.
	/// </summary>
	/// <typeparam name="T">Specifies the type of object that is being lazily initialized.</typeparam>
	internal sealed class Lazy<T>
	{
		private readonly Func<T> createValue;
		private bool isValueCreated;
		private T value;
		private readonly object padlock = new object();

		/// <summary>
		/// Gets the lazily initialized value of the current <see cref="T:System.Lazy`1"/>.
		/// </summary>
		/// <returns>
		/// The lazily initialized value of the current <see cref="T:System.Lazy`1"/>.
		/// </returns>
		public T Value
		{
			get
			{
				// Double-checked locking: the flag is read first without the lock, so after
				// creation reads skip locking, and it is tested again inside the lock so two
				// racing threads call the factory only once.
				if (!this.isValueCreated)
				{
					lock (this.padlock)
					{
						if (!this.isValueCreated)
						{
							this.value = this.createValue();
							// The flag is set only after the factory returns, so if the factory
							// throws nothing is cached and the next read calls it again.
							this.isValueCreated = true;
						}
					}
				}
				return this.value;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the value for this instance has been created. Once <see cref="IsValueCreated"/>
		/// returns true, then the <see cref="Value"/> will immediately serve a pre-computed value.
		/// </summary>
		public bool IsValueCreated
		{
			get
			{
				lock (this.padlock)
				{
					return this.isValueCreated;
				}
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="T:System.Lazy`1"/> class that
		/// uses the given factory to create the value.
		/// </summary>
		/// <param name="createValue">The factory to invoke to create the value. The factory cannot be null.</param>
		[DebuggerStepThrough]
		public Lazy(Func<T> createValue)
		{
			if (createValue == null) throw new ArgumentNullException("createValue");
			this.createValue = createValue;
		}

		/// <summary>
		/// Returns a string that represents the current object.
		/// </summary>
		/// <returns>
		/// A string that represents the current object.
		/// </returns>
		public override string ToString()
		{
			// Reading ToString forces the value to be created and throws if the value is null.
			return this.Value.ToString();
		}
	}
}
