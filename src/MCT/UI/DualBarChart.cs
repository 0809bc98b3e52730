namespace MCT.UI
{
	/// <summary>
	/// Bar chart of the patient's values, drawn beside the bar chart of the norms.
	/// </summary>
	public class DualBarChart : BarChart
	{
	}
}
