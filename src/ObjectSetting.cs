using System;

using Android.Util;

namespace AstrologicalChartsFree
{

	/// <summary>
	/// Object usage settings for two charts.
	/// They are saved setting value in SettingsDataContext.
	/// </summary>
    public class ObjectSetting
    {
    	protected UsingType usingType0;
    	protected UsingType usingType1;

    	protected bool noUse0; protected bool useButNoAsp0; protected bool fullUse0; protected bool fullUseDraw0;
    	protected bool noUse1; protected bool useButNoAsp1; protected bool fullUse1; protected bool fullUseDraw1;

    	public string SkyInstanceNameKey { get; protected set; }

    	public string SkyInstanceNameEnum   { get; protected set; }
    	public string SkyInstanceName { get; protected set; }

        public bool IsUse0 { get { return usingType0 != UsingType.NoUse; } }
        /// <summary>
        /// Drawing aspects implies calculating them, so both UseAndCalcAsp and UseAndDrawAsp count
        /// as full use.
        /// </summary>
        public bool IsFullUse0 { get { return (usingType0 == UsingType.UseAndCalcAsp || usingType0 == UsingType.UseAndDrawAsp); } }
        public bool IsFullUseDraw0 { get { return (this.usingType0 == UsingType.UseAndDrawAsp); } }

        public bool IsUse1 { get { return usingType1 != UsingType.NoUse; } }
        public bool IsFullUse1 { get { return (usingType1 == UsingType.UseAndCalcAsp || usingType1 == UsingType.UseAndDrawAsp); } }
        public bool IsFullUseDraw1 { get { return (this.usingType1 == UsingType.UseAndDrawAsp); } }


		public bool UseAndDrawAsp0
		{
			get { return fullUseDraw0; }
			// Setting true switches the mode and saves it; setting false only clears the flag and
			// leaves the saved mode unchanged, so the four flags can disagree with SettingValue0.
			set { this.fullUseDraw0 = value; if (this.fullUseDraw0) { this.SettingValue0 = UsingType.UseAndDrawAsp; } }
		}

		public bool UseAndCalcAsp0
		{
			get { return fullUse0; }
			set { this.fullUse0 = value; if (this.fullUse0) { this.SettingValue0 = UsingType.UseAndCalcAsp; } }
		}
		public bool NoUse0
		{
			get { return noUse0; }
			set { this.noUse0 = value; if (this.noUse0) { this.SettingValue0 = UsingType.NoUse; } }
		}
		public bool UseButNoAsp0
		{
			get { return useButNoAsp0; }
			set { this.useButNoAsp0 = value; if (this.useButNoAsp0) { this.SettingValue0 = UsingType.UseButNoAsp; } }
		}

		public bool UseAndDrawAsp1
		{
			get { return fullUseDraw1; }
			// Same rule as chart 0: only true writes SettingValue1, which never copies back to
			// chart 0.
			set { this.fullUseDraw1 = value; if (this.fullUseDraw1) { this.SettingValue1 = UsingType.UseAndDrawAsp; } }
		}

		public bool UseAndCalcAsp1
		{
			get { return fullUse1; }
			set { this.fullUse1 = value; if (this.fullUse1) { this.SettingValue1 = UsingType.UseAndCalcAsp; } }
		}
		public bool NoUse1
		{
			get { return noUse1; }
			set { this.noUse1 = value; if (this.noUse1) { this.SettingValue1 = UsingType.NoUse; } }
		}
		public bool UseButNoAsp1
		{
			get { return useButNoAsp1; }
			set { this.useButNoAsp1 = value; if (this.useButNoAsp1) { this.SettingValue1 = UsingType.UseButNoAsp; } }
		}


		public UsingType SettingValue0
		{
    		get { return usingType0; }
			set
			{
    			usingType0 = value;
	    		int intEnum = (int)usingType0;
	        	// The enum is stored as its int value under SkyInstanceNameEnum; chart 1 uses
	        	// SkyInstanceNameKey instead, so the two keys must differ or the charts overwrite
	        	// each other.
	        	SettingsDataContext.SetInt(SkyInstanceNameEnum, intEnum);
	        	// With two chart types, chart 1 follows chart 0 in memory only; its stored value
	        	// under SkyInstanceNameKey is not updated here.
	        	if(StaticAstroData.ChartTypes == 2) { usingType1 = usingType0; }
    		}
		}

		public UsingType SettingValue1
		{
    		get { return usingType1; }
			set
			{
    			usingType1 = value;
	    		int intEnum = (int)usingType1;
	        	SettingsDataContext.SetInt(this.SkyInstanceNameKey, intEnum);
    		}
		}

        public int ResourceId0 { get; protected set; }

        public int ResourceId { get; protected set; }

        public int ResourceId2 { get; protected set; }
		

		/// <summary> get resource from settings </summary>

		public int GetResourceId()
		{
			// ResourceId0 is the dark-mode icon and ResourceId the light one; ResourceId2 is never
			// chosen here.
			if (StaticAstroData.IsDarkMode) {
				return ResourceId0;
			}
			else {
				return ResourceId;
			}
		}


		/// <summary>
		/// Empty by default; subclasses may override it to apply the second chart's settings.
		/// </summary>
		public virtual void SetRadix2Settings(int n)
		{
		}

    }
}
