/*
 * After the clip is created, replaces one atlas region on a named bone with another region,
 * looking both up by name in the library atlas.
 */
using BelmeZa;
using UnityEngine;

namespace DorreZo {
    public class Customization : MonoBehaviour {
        void Start() {
            GetComponent<RuntimeMovieClip>().Created += mc => {
                var boneId = mc.GetBoneId("bone-name");
                // The dictionary indexer throws KeyNotFoundException if a region name is not in
                // the atlas.
                var srcRegion = mc.library.atlas.lookup["my-region"];
                var dstRegion = mc.library.atlas.lookup["my-new-region"];

                mc.Customize(boneId, srcRegion, dstRegion, mc.library.atlas);
            };
        }
    }
}
