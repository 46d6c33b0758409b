/*
 * Loads the embedded asset bundle once, registers it with R2API's ResourcesAPI under the "@Riven"
 * prefix, then copies a portrait texture, skill icon sprites and effect prefabs into static fields
 * for other code to read. PopulateAssets must run before any of these fields are read, or they
 * stay null.
 */
using System.Reflection;
using UnityEngine;
using RoR2;
using KinematicCharacterController;
using R2API;

namespace Riven
{
    public static class Assets
    {
        public static AssetBundle MainAssetBundle = null;

        public static AssetBundleResourcesProvider Provider;

        //Character portrait
        public static Texture charPortrait;
        public static Sprite icon1;
        public static Sprite icon2;
        public static Sprite icon3;
        public static Sprite icon4;
        public static Sprite icon4b;

        public static GameObject windslashFX;
        public static GameObject q1FX;
        public static GameObject q2FX;
        public static GameObject q3FX;

        public static void PopulateAssets()
        {
            // The check keeps repeat calls from loading the bundle again or adding a second
            // provider; the asset fields below are still reassigned on every call.
            if (!MainAssetBundle)
            {
                using (var assetStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("Riven.examplesurvivorbundle"))
                {
                    MainAssetBundle = AssetBundle.LoadFromStream(assetStream);
                    Provider = new AssetBundleResourcesProvider("@Riven", MainAssetBundle);
                    ResourcesAPI.AddProvider(Provider);
                }
            }

            // Only the sprite's texture is kept; if no sprite has this name, LoadAsset returns
            // null and reading texture throws.
            charPortrait = MainAssetBundle.LoadAsset<Sprite>("ExampleSurvivorBody").texture;
            icon1 = MainAssetBundle.LoadAsset<Sprite>("PassiveIcon");
            icon2 = MainAssetBundle.LoadAsset<Sprite>("Skill1Icon");
            icon3 = MainAssetBundle.LoadAsset<Sprite>("Skill2Icon");
            icon4 = MainAssetBundle.LoadAsset<Sprite>("Skill3Icon");
            icon4b = MainAssetBundle.LoadAsset<Sprite>("Skill4Icon");

            windslashFX = MainAssetBundle.LoadAsset<GameObject>("PS_Windslash");
            q1FX = MainAssetBundle.LoadAsset<GameObject>("PS_Q1");
            q2FX = MainAssetBundle.LoadAsset<GameObject>("PS_Q2");
            q3FX = MainAssetBundle.LoadAsset<GameObject>("PS_Q3");
        }
    }
}
