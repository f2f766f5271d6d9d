using HarmonyLib;

namespace ColonyTweaks
{
    // Hides the watermark, or replaces the game's text with WatermarkText when that is not blank.
    [HarmonyPatch(typeof(PUI_Watermark), nameof(PUI_Watermark.UpdateWatermark))]
    static class Patch_Watermark
    {
        [HarmonyPostfix]
        static void Postfix(PUI_Watermark __instance)
        {
            try
            {
                if (Plugin.Cfg.HideWatermark) __instance.gameObject.SetActive(false);
                else if (!string.IsNullOrWhiteSpace(Plugin.Cfg.WatermarkText)) __instance.Text = Plugin.Cfg.WatermarkText;
            }
            catch (System.Exception e) { Plugin.L?.LogError($"watermark failed: {e}"); }
        }
    }
}
