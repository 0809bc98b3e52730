namespace MCT
{
	/// <summary>
	/// A value measured at a time (seconds).
	/// </summary>
	public struct Record<T>
	{
		public float Time;
		public T Value;

		public override string ToString () => $"{this.Time}: {this.Value}";
	}
}
