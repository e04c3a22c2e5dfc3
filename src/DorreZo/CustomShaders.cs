/*
 * Registers a named shader with the shared MovieClipSystem and assigns the returned id to this
 * object's clip.
 */
using BelmeZa;
using UnityEngine;

namespace DorreZo {
    public class CustomShaders : MonoBehaviour {
        void Start() {
            var mc = GetComponent<RuntimeMovieClip>();

            var randShaderName = "MyShader";
            
            mc.shaderId = SmartSingleton<MovieClipSystem>.instance.InitShaders(randShaderName);
        }
    }
}
