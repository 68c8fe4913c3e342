// Stand-in for DOTween (DG.Tweening): the DO... shortcuts on Transform, SpriteRenderer, Material, UI graphics, Text and TextMeshPro.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        private static float Lerp(float a, float b, float e)
        {
            return a + (b - a) * e;
        }

        private static Vector3 Lerp(Vector3 a, Vector3 b, float e)
        {
            return new Vector3(a.x + (b.x - a.x) * e, a.y + (b.y - a.y) * e, a.z + (b.z - a.z) * e);
        }

        private static Color Lerp(Color a, Color b, float e)
        {
            return new Color(a.r + (b.r - a.r) * e, a.g + (b.g - a.g) * e, a.b + (b.b - a.b) * e, a.a + (b.a - a.a) * e);
        }

        // A Vector3 tween from the value read at start to end; Incremental loops add the change each loop.
        private static Tweener Vector(object target, float duration, Func<Vector3> getter, Action<Vector3> setter, Vector3 end)
        {
            Vector3 start = Vector3.zero;
            return new Tweener(target, duration, () => start = getter(), (e, inc) =>
            {
                Vector3 d = end - start;
                setter(Lerp(start + d * inc, end + d * inc, e));
            });
        }

        // One axis of a vector: the other axes are read back each step, so tweens on other axes run side by side.
        private static Tweener Axis(object target, float duration, Func<Vector3> getter, Action<Vector3> setter, int axis, float end)
        {
            float start = 0f;
            return new Tweener(target, duration, () => start = AxisOf(getter(), axis), (e, inc) =>
            {
                float d = end - start;
                Vector3 v = getter();
                float x = Lerp(start + d * inc, end + d * inc, e);
                if (axis == 0)
                    v.x = x;
                else
                    v.y = x;
                setter(v);
            });
        }

        private static float AxisOf(Vector3 v, int axis)
        {
            return axis == 0 ? v.x : v.y;
        }

        private static Tweener ColorTween(object target, float duration, Func<Color> getter, Action<Color> setter, Color end)
        {
            Color start = Color.white;
            // The loop count passed in is ignored, so Incremental loops repeat the same change
            // from the start colour, while DOTween's colour tweens add the change on each loop.
            return new Tweener(target, duration, () => start = getter(), (e, inc) => setter(Lerp(start, end, e)));
        }

        private static Tweener Fade(object target, float duration, Func<Color> getter, Action<Color> setter, float end)
        {
            float start = 0f;
            // The alpha change likewise does not build up over Incremental loops here, unlike in
            // DOTween.
            return new Tweener(target, duration, () => start = getter().a, (e, inc) =>
            {
                Color c = getter();
                c.a = Lerp(start, end, e);
                setter(c);
            });
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            // snapping is ignored here, as in every shortcut below that takes it; in DOTween, true
            // rounds each written value to whole numbers.
            return Vector(target, duration, () => target.position, v => target.position = v, endValue);
        }

        public static Tweener DOMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Axis(target, duration, () => target.position, v => target.position = v, 0, endValue);
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Axis(target, duration, () => target.position, v => target.position = v, 1, endValue);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Vector(target, duration, () => target.localPosition, v => target.localPosition = v, endValue);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Axis(target, duration, () => target.localPosition, v => target.localPosition = v, 0, endValue);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Axis(target, duration, () => target.localPosition, v => target.localPosition = v, 1, endValue);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return Vector(target, duration, () => target.localScale, v => target.localScale = v, new Vector3(endValue, endValue, endValue));
        }

        public static Tweener DOScaleX(this Transform target, float endValue, float duration)
        {
            return Axis(target, duration, () => target.localScale, v => target.localScale = v, 0, endValue);
        }

        public static Tweener DOScaleY(this Transform target, float endValue, float duration)
        {
            return Axis(target, duration, () => target.localScale, v => target.localScale = v, 1, endValue);
        }

        // Euler angles from the current world rotation: Fast takes the shortest way on each axis,
        // FastBeyond360 goes the whole way to the given angles (720 on y spins twice).
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            Vector3 start = Vector3.zero;
            Vector3 end = endValue;
            return new Tweener(target, duration, () =>
            {
                start = target.eulerAngles;
                if (mode == RotateMode.Fast)
                    end = new Vector3(start.x + DeltaAngle(start.x, endValue.x), start.y + DeltaAngle(start.y, endValue.y), start.z + DeltaAngle(start.z, endValue.z));
            }, (e, inc) =>
            {
                Vector3 d = end - start;
                target.rotation = Quaternion.Euler(Lerp(start + d * inc, end + d * inc, e));
            });
        }

        private static float DeltaAngle(float from, float to)
        {
            float d = (to - from) % 360f;
            if (d > 180f)
                d -= 360f;
            if (d < -180f)
                d += 360f;
            return d;
        }

        // Runs through offsets from the start value, evenly spaced in time, and back to the start.
        private static Tweener Waypoints(Transform target, float duration, Func<Vector3> getter, Action<Vector3> setter, Func<int, Vector3[]> offsets, int segments)
        {
            Vector3 start = Vector3.zero;
            Vector3[] points = null;
            var t = new Tweener(target, duration, () =>
            {
                start = getter();
                points = offsets(segments);
            }, (e, inc) =>
            {
                float p = Mathf.Clamp01(e) * segments;
                int i = Mathf.Min((int)p, segments - 1);
                setter(start + Lerp(points[i], points[i + 1], p - i));
            });
            t.ease = Ease.Linear;
            return t;
        }

        private static int Segments(int vibrato, float duration)
        {
            return Mathf.Max(2, Mathf.RoundToInt(vibrato * duration));
        }

        // Swings to punch, then back and forth past the start, vibrato swings a second, shrinking
        // to nothing; elasticity (0..1) is how far each swing back goes.
        private static Func<int, Vector3[]> PunchOffsets(Vector3 punch, float elasticity)
        {
            return n =>
            {
                var points = new Vector3[n + 1];
                for (int i = 1; i < n; i++)
                    points[i] = punch * ((1f - (float)i / n) * (i % 2 == 1 ? 1f : -Mathf.Clamp01(elasticity)));
                return points;
            };
        }

        public static Tweener DOPunchPosition(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f, bool snapping = false)
        {
            return Waypoints(target, duration, () => target.localPosition, v => target.localPosition = v, PunchOffsets(punch, elasticity), Segments(vibrato, duration));
        }

        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            return Waypoints(target, duration, () => target.localScale, v => target.localScale = v, PunchOffsets(punch, elasticity), Segments(vibrato, duration));
        }

        // Jumps between random offsets within strength, vibrato times a second, smaller towards the
        // end with fadeOut; ends where it began.
        public static Tweener DOShakePosition(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90f, bool snapping = false, bool fadeOut = true)
        {
            // randomness and snapping are ignored, and each offset is drawn per axis within
            // strength; in DOTween, randomness limits how far each shake's direction may turn from
            // the previous one.
            return Waypoints(target, duration, () => target.localPosition, v => target.localPosition = v, n =>
            {
                var points = new Vector3[n + 1];
                for (int i = 1; i < n; i++)
                {
                    float f = fadeOut ? 1f - (float)i / n : 1f;
                    points[i] = new Vector3(UnityEngine.Random.Range(-1f, 1f) * strength.x, UnityEngine.Random.Range(-1f, 1f) * strength.y, UnityEngine.Random.Range(-1f, 1f) * strength.z) * f;
                }
                return points;
            }, Segments(vibrato, duration));
        }

        public static Tweener DOColor(this SpriteRenderer target, Color endValue, float duration)
        {
            return ColorTween(target, duration, () => target.color, c => target.color = c, endValue);
        }

        public static Tweener DOColor(this Material target, Color endValue, float duration)
        {
            return ColorTween(target, duration, () => target.color, c => target.color = c, endValue);
        }

        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
        {
            return Fade(target, duration, () => target.color, c => target.color = c, endValue);
        }

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return Fade(target, duration, () => target.color, c => target.color = c, endValue);
        }

        // Types endValue over the duration, over what the text held at start. Rich text tags count
        // as no time and are written whole, with the open ones closed at the cut.
        public static Tweener DOText(this Text target, string endValue, float duration, bool richTextEnabled = true, ScrambleMode scrambleMode = ScrambleMode.None, string scrambleChars = null)
        {
            // scrambleMode and scrambleChars are ignored, so the untyped part keeps the old text;
            // in DOTween, a mode other than None fills that part with random characters.
            return TypeText(target, () => target.text, s => target.text = s, endValue, duration, richTextEnabled);
        }

        // DOTween Pro's shortcut for TextMeshPro.
        public static Tweener DOText(this TMPro.TextMeshPro target, string endValue, float duration, bool richTextEnabled = true, ScrambleMode scrambleMode = ScrambleMode.None, string scrambleChars = null)
        {
            return TypeText(target, () => target.text, s => target.text = s, endValue, duration, richTextEnabled);
        }

        private static Tweener TypeText(Component target, Func<string> get, Action<string> set, string endValue, float duration, bool richTextEnabled)
        {
            string start = "";
            endValue = endValue ?? "";
            int visible = richTextEnabled ? VisibleLength(endValue) : endValue.Length;
            return new Tweener(target, duration, () => start = get() ?? "", (e, inc) =>
            {
                int k = Mathf.Clamp(Mathf.RoundToInt(visible * e), 0, visible);
                if (k >= visible)
                {
                    set(endValue);
                    return;
                }
                string typed = richTextEnabled ? RichPrefix(endValue, k) : endValue.Substring(0, k);
                set(typed + (start.Length > k ? start.Substring(k) : ""));
            });
        }

        private static bool TagAt(string s, int i, out int end)
        {
            end = -1;
            if (s[i] != '<')
                return false;
            end = s.IndexOf('>', i + 1);
            return end > i + 1;
        }

        private static int VisibleLength(string s)
        {
            int n = 0;
            for (int i = 0; i < s.Length; i++)
            {
                int end;
                if (TagAt(s, i, out end))
                    i = end;
                else
                    n++;
            }
            return n;
        }

        private static string RichPrefix(string s, int count)
        {
            var sb = new StringBuilder();
            var open = new List<string>();
            int n = 0;
            for (int i = 0; i < s.Length && n < count; i++)
            {
                int end;
                if (TagAt(s, i, out end))
                {
                    string tag = s.Substring(i + 1, end - i - 1);
                    if (tag.StartsWith("/"))
                    {
                        if (open.Count > 0)
                            open.RemoveAt(open.Count - 1);
                    }
                    else
                    {
                        int cut = tag.IndexOfAny(new[] { '=', ' ' });
                        open.Add(cut >= 0 ? tag.Substring(0, cut) : tag);
                    }
                    sb.Append(s, i, end - i + 1);
                    i = end;
                }
                else
                {
                    sb.Append(s[i]);
                    n++;
                }
            }
            for (int j = open.Count - 1; j >= 0; j--)
                sb.Append("</").Append(open[j]).Append('>');
            return sb.ToString();
        }

        // Kills the tweens made on this target (completing them first if asked).
        public static int DOKill(this Component target, bool complete = false)
        {
            return DG.Tweening.Core.TweenManager.KillTarget(target, complete);
        }
    }
}
