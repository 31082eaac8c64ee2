namespace AstrologicalChartsFree
{
	public class IdTitleInst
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
	  /// является ли планета второй во взаимозависимости ?
	  /// </summary>
	  public bool IsSecond{ get; private set; }

		/// <summary>
		/// картинка
		/// </summary>
		public int ImgResId{ get; private set; }

		/// <summary>
		/// номер планеты, для сортировки
		/// </summary>
		public int Number{ get; private set; }

    /// <summary>
    /// This overload leaves ImgResId and Number at 0.
    /// </summary>
    public IdTitleInst(string id, string title, bool isSecond = false)
    {
      Id = id;
      Title = title;
      IsSecond = isSecond;
    }

		public IdTitleInst(SkyInstance item, bool isSecond = false, string num = null)
		{
			// num is appended to the id so one body can appear more than once with distinct ids.
			Id = item.SkyInstanceNameEnum;
			if(!string.IsNullOrEmpty(num))
				Id += num;
			Title = item.SkyInstanceName;
			// The second image resource is used when the body is the second one in a pair.
			ImgResId = isSecond ? item.ResourceId2 : item.GetResourceId() ;
			IsSecond = isSecond;
			Number = (int)item.PlanetEnum;
		}

		public IdTitleInst(Zodiac zod)
		{
			Id = zod.Name;
			// Zodiac.Inv is prefixed to the shown name; Number stays 0, so signs sort ahead of
			// planets when sorting by Number.
			Title = Zodiac.Inv + zod.NameShow;
			ImgResId = zod.ResourceId;
		}

	}

}
