namespace AstrologicalChartsFree
{
	public class IdTitle
	{
		/// <summary>
		/// идентификатор
		/// </summary>
		public string Id{ get; private set; }

		/// <summary>
		/// имя
		/// </summary>
		public string Title{ get; private set; }

		/// <summary>
		/// тип интерпретации: интерпретация загружается из базы только при 0
		/// </summary>
		public int InterpType { get; private set;}

		/// <summary>
		/// interpretType defaults to 0, the only value GetInterpretations loads from the database.
		/// </summary>
		public IdTitle(string id, string title, int interpType = 0)
		{
			Id = id;
			Title = title;
			InterpType = interpType;
		}
	}
}
