// Stand-in for DOTween: the DO... shortcut calls the scripts make on transforms, UI parts and sprites.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    /// <summary>Tween shortcuts; each tween's target is the component it is called on.</summary>
    public static class ShortcutExtensions
    {
        /// <summary>Tweens the world position.</summary>
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return Make(target, duration, () =>
            {
                Vector3 from = target.position;
                return k => target.position = Lerp(from, endValue, k);
            });
        }

        /// <summary>Tweens the world x.</summary>
        public static Tweener DOMoveX(this Transform target, float endValue, float duration)
        {
            return Make(target, duration, () =>
            {
                float from = target.position.x;
                return k =>
                {
                    Vector3 p = target.position;
                    p.x = Lerp(from, endValue, k);
                    target.position = p;
                };
            });
        }

        /// <summary>Tweens the world y.</summary>
        public static Tweener DOMoveY(this Transform target, float endValue, float duration)
        {
            return Make(target, duration, () =>
            {
                float from = target.position.y;
                return k =>
                {
                    Vector3 p = target.position;
                    p.y = Lerp(from, endValue, k);
                    target.position = p;
                };
            });
        }

        /// <summary>Tweens the local x.</summary>
        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            return Make(target, duration, () =>
            {
                float from = target.localPosition.x;
                return k =>
                {
                    Vector3 p = target.localPosition;
                    p.x = Lerp(from, endValue, k);
                    target.localPosition = p;
                };
            });
        }

        /// <summary>Tweens the local y.</summary>
        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return Make(target, duration, () =>
            {
                float from = target.localPosition.y;
                return k =>
                {
                    Vector3 p = target.localPosition;
                    p.y = Lerp(from, endValue, k);
                    target.localPosition = p;
                };
            });
        }

        /// <summary>Tweens the local scale.</summary>
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Make(target, duration, () =>
            {
                Vector3 from = target.localScale;
                return k => target.localScale = Lerp(from, endValue, k);
            });
        }

        /// <summary>Tweens the world z angle to endValue.z (LocalAxisAdd: by endValue.z).</summary>
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            // Only the z angle is tweened in this stub, and endValue.x and endValue.y are ignored,
            // whereas DOTween's DORotate tweens all three axes toward endValue.
            return Rotate(target, endValue.z, duration, mode, false);
        }

        /// <summary>Tweens the local z angle to endValue.z (LocalAxisAdd: by endValue.z).</summary>
        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            // As with DORotate here, only the local z angle moves in this stub, unlike DOTween,
            // which tweens all three local axes toward endValue.
            return Rotate(target, endValue.z, duration, mode, true);
        }

        /// <summary>
        /// Shakes the local position in x/y around where it is when the tween starts, through
        /// vibrato points a second at up to strength away, ending back at the start.
        /// </summary>
        public static Tweener DOShakePosition(this Transform target, float duration, float strength, int vibrato, float randomness, bool snapping, bool fadeOut)
        {
            // The snapping argument is ignored in this stub, whereas DOTween rounds the shaken
            // position to whole numbers when snapping is true.
            return Make(target, duration, () =>
            {
                Vector3 from = target.localPosition;
                int segments = Math.Max(2, (int)Math.Round(vibrato * duration));
                Vector3[] points = new Vector3[segments + 1];
                points[0] = from;
                points[segments] = from;
                float angle = UnityEngine.Random.Range(0f, 360f);
                for (int i = 1; i < segments; i++)
                {
                    float reach = fadeOut ? strength * (segments - i) / segments : strength;
                    float rad = angle * MathF.PI / 180f;
                    points[i] = new Vector3(from.x + MathF.Cos(rad) * reach, from.y + MathF.Sin(rad) * reach, from.z);
                    angle += 180f + UnityEngine.Random.Range(-randomness, randomness);
                }
                return k =>
                {
                    float pos = Math.Clamp(k, 0f, 1f) * segments;
                    int i = Math.Min((int)pos, segments - 1);
                    target.localPosition = Lerp(points[i], points[i + 1], pos - i);
                };
            }).SetEase(Ease.Linear);
        }

        /// <summary>Tweens a RectTransform's anchoredPosition.</summary>
        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration)
        {
            return Make(target, duration, () =>
            {
                Vector2 from = target.anchoredPosition;
                return k => target.anchoredPosition = new Vector2(Lerp(from.x, endValue.x, k), Lerp(from.y, endValue.y, k));
            });
        }

        /// <summary>Tweens an image's or a text's alpha.</summary>
        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return Make(target, duration, () =>
            {
                Color from = target.color;
                return k => target.color = WithAlpha(target.color, Lerp(from.a, endValue, k));
            });
        }

        /// <summary>Tweens a sprite's alpha.</summary>
        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
        {
            return Make(target, duration, () =>
            {
                Color from = target.color;
                return k => target.color = WithAlpha(target.color, Lerp(from.a, endValue, k));
            });
        }

        /// <summary>Tweens a canvas group's alpha.</summary>
        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return Make(target, duration, () =>
            {
                float from = target.alpha;
                return k => target.alpha = Lerp(from, endValue, k);
            });
        }

        /// <summary>Tweens an image's colour (alpha included).</summary>
        public static Tweener DOColor(this Image target, Color endValue, float duration)
        {
            return Make(target, duration, () =>
            {
                Color from = target.color;
                return k => target.color = new Color(Lerp(from.r, endValue.r, k), Lerp(from.g, endValue.g, k), Lerp(from.b, endValue.b, k), Lerp(from.a, endValue.a, k));
            });
        }

        /// <summary>Kills this component's tweens (complete: sends them to their end first); returns how many.</summary>
        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.Kill(target, complete);
        }

        /// <summary>Sends this component's tweens to their end; returns how many.</summary>
        public static int DOComplete(this Component target)
        {
            return DOTween.Complete(target);
        }

        private static Tweener Make(object target, float duration, Func<Action<float>> begin)
        {
            return DOTween.Add(new Tweener(target, duration, begin));
        }

        private static Tweener Rotate(Transform target, float angle, float duration, RotateMode mode, bool local)
        {
            return Make(target, duration, () =>
            {
                float from = local ? target.localEulerAngles.z : target.eulerAngles.z;
                float to = from + (mode == RotateMode.LocalAxisAdd ? angle : ShortDelta(from, angle));
                return k =>
                {
                    float z = Lerp(from, to, k);
                    if (local)
                    {
                        Vector3 e = target.localEulerAngles;
                        target.localEulerAngles = new Vector3(e.x, e.y, z);
                    }
                    else
                    {
                        Vector3 e = target.eulerAngles;
                        target.eulerAngles = new Vector3(e.x, e.y, z);
                    }
                };
            });
        }

        private static float ShortDelta(float from, float to)
        {
            float d = (to - from) % 360f;
            if (d > 180f)
            {
                d -= 360f;
            }
            else if (d < -180f)
            {
                d += 360f;
            }
            return d;
        }

        private static float Lerp(float a, float b, float k)
        {
            return a + (b - a) * k;
        }

        private static Vector3 Lerp(Vector3 a, Vector3 b, float k)
        {
            return new Vector3(Lerp(a.x, b.x, k), Lerp(a.y, b.y, k), Lerp(a.z, b.z, k));
        }

        private static Color WithAlpha(Color c, float a)
        {
            return new Color(c.r, c.g, c.b, a);
        }
    }
}
