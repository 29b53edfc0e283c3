/*
 * Holds viewer settings read from the configuration XML; this program reads only Language, to
 * choose the context-menu label.
 */
namespace SetUpAfterCommand
{
    public class ParaConfigDto
    {

        /// <summary>
        /// A new instance starts as zh-CN, which GetDescription treats as the case that keeps its
        /// default label.
        /// </summary>
        public ParaConfigDto()
        {
            Language = "zh-CN";
            ShowOverlay = true;
            ShowRuler = false;
            WindowSizeAdaption = false;
            ShowMPRAxis = true;
            ShowFusionCrossline = true;
            ShowGuide = true;
        }
        public string Language { get; set; }

        public bool ShowGuide { get; set; }

        public bool ShowOverlay { get; set; }

         public bool ShowRuler { get; set; }

         public bool WindowSizeAdaption { get; set; }

         public bool ShowMPRAxis { get; set; }

         public bool ShowFusionCrossline { get; set; }
       

    }
}
