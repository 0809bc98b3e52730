/*
 * Pairs a left and a right value of one type; Map applies a function to each side, and a tuple
 * converts implicitly, so (left, right) can be returned directly.
 */
namespace MCT
{
	using System;

	public struct SideValues<T>
	{
		public T Left;
		public T Right;

		public SideValues<T> Map (Func<T, T> func)
		{
			return (
				func.Invoke (this.Left),
				func.Invoke (this.Right)
			);
		}

		public static implicit operator SideValues<T> ((T Left, T Right) tuple)
		{
			return new SideValues <T>
			{
				Left = tuple.Left,
				Right = tuple.Right,
			};
		}

		public override string ToString () => $"[SideValues] Left = {this.Left} | Right = {this.Right}";
	}
}
