using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace WelbeVel.ShaderFx
{
    /// <summary>
    /// The wave behind the spin wheel: its background colour's alpha, the wave's own alpha and
    /// its scale, each tweened to a value over a time.
    /// </summary>
    public class WaveFx : MonoBehaviour
    {
        public Image Background;
        public Color DefaultBackground = Color.white;
        public float WaveAlpha;
        public float WaveScale;

        public Tween Fade(float alpha, float duration)
        {
            return Background.DOFade(alpha, duration);
        }

        public Tween FadeAlpha(float alpha, float duration)
        {
            return DOVirtual.Float(WaveAlpha, alpha, duration, a => WaveAlpha = a);
        }

        public Tween TweenScale(float scale, float duration)
        {
            return DOVirtual.Float(WaveScale, scale, duration, s => WaveScale = s);
        }

        public void Reset()
        {
            DOTween.Kill(Background);
            Background.color = DefaultBackground;
            WaveAlpha = 0;
            WaveScale = 0;
        }
    }
}
