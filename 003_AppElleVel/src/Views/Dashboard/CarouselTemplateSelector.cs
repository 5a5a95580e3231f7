/*
 * Chooses each carousel item's template from the integer half of a tuple paired with the dashboard
 * view model.
 */
using System;

using Xamarin.Forms;

namespace App_ElleVel.Views.Dashboard
{
	public class CarouselTemplateSelector : DataTemplateSelector
	{
		public DataTemplate AmountChart { get; set; }
		public DataTemplate GasChart { get; set; }
		public DataTemplate EEChart { get; set; }
		public DataTemplate TeleChart { get; set; }

		protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
		{
			// Null or any other item type falls back to the amount chart.
			if (!(item is Tuple<int, ViewModels.Dashboard.DashboardViewModel> itemT)) return AmountChart;
			switch (itemT.Item1)
			{
				case 1:
					return AmountChart;
				case 2:
					return GasChart;
				case 3:
					return EEChart;
				case 4:
					return TeleChart;
				// Numbers outside 1 to 4, such as 0 or 5, also get the amount chart.
				default:
					return AmountChart;
			}
		}
	}
}
