using System;
namespace AstrologicalChartsFree
{
    /// <summary>
    /// Base for dated items: the GMT moment, its local time and the offset used to make it.
    /// </summary>
    public class DateTitle
    {
		protected string title;

		public DateTime DateCicle { get; protected set; }
		public DateTime DateCicleLocal { get; protected set; }

		public double GmtValue { get; protected set; }

		public virtual string Title { get { return title; } }

		public DateTitle()
		{
        }

	}
}
