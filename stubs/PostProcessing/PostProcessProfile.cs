// Stand-in for Unity's post-processing package (no renderer here): a profile keeps one settings object per effect; the active flag is the result.
using System.Collections.Generic;

namespace UnityEngine.Rendering.PostProcessing
{
    public class PostProcessEffectSettings : ScriptableObject
    {
        public bool active = true;
    }

    public sealed class AmbientOcclusion : PostProcessEffectSettings { }
    public sealed class MotionBlur : PostProcessEffectSettings { }

    public sealed class PostProcessProfile : ScriptableObject
    {
        List<PostProcessEffectSettings> settings = new List<PostProcessEffectSettings>();

        // Made on the first ask and kept, so later asks see the same flag.
        public T GetSetting<T>() where T : PostProcessEffectSettings, new()
        {
            foreach (PostProcessEffectSettings s in settings)
                if (s is T) return (T)s;
            T made = CreateInstance<T>();
            settings.Add(made);
            return made;
        }
    }
}
