/*
 * Stores one float score per tag. The tags are the public static string fields of this class whose
 * values start with the tag prefix, and Tags finds them by reflection. Proof uses its own 0–200
 * scale, while the flavor tags use 0–10. Most operations treat proof separately: Multiply and
 * TryGetOffSet skip it unless asked, and Combine (behind Add and Subtract) averages and clamps it
 * instead of summing. Merge and CrossMerge blend two sets tag by tag, and Constrain clamps each
 * stored score into its scale.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using BarBack.Common.Utility;

namespace BarBack.Core.Score
{
    public class ScoreSet : IEquatable<ScoreSet>
    {
        /// <summary>
        /// These scale bounds are public, static and writable. Changing one affects Constrain,
        /// Combine and ScoreSetCollection.Normalize everywhere.
        /// </summary>
        public static float PROOF_CEILING = 200;
        public static float PROOF_FLOOR = 0;
        public static float NORMALIZED_SCALE_CEILING = 10;
        public static float NORMALIZED_SCALE_FLOOR = 0;

        /// <summary>
        /// Being private keeps the prefix itself out of Tags, which reflects only public static
        /// fields, even though its value starts with the prefix.
        /// </summary>
        private static string TAG_PREFIX = "SCORE_TAG_";
        /// <summary>
        /// Each public static string field with the prefix becomes a tag through the reflection in
        /// Tags, so a new field of this form is included automatically.
        /// </summary>
        public static string TAG_PROOF = TAG_PREFIX + "PROOF";
        public static string TAG_SWEET = TAG_PREFIX + "SWEET";
        public static string TAG_BITTER = TAG_PREFIX + "BITTER";
        public static string TAG_TART = TAG_PREFIX + "TART";
        public static string TAG_FRUIT = TAG_PREFIX + "FRUIT";
        public static string TAG_CITRUS = TAG_PREFIX + "CITRUS";
        public static string TAG_HERBAL = TAG_PREFIX + "HERBAL";
        public static string TAG_SAVORY = TAG_PREFIX + "SAVORY";
        public static string TAG_SMOKEY = TAG_PREFIX + "SMOKEY";
        public static string TAG_NUTTY = TAG_PREFIX + "NUTTY";
        public static string TAG_SMOOTH = TAG_PREFIX + "SMOOTH";
        public static string TAG_COMPLEX = TAG_PREFIX + "COMPLEX";
        public static string TAG_CREAM = TAG_PREFIX + "CREAM";
        public static string TAG_HEAT = TAG_PREFIX + "HEAT";
        public static string TAG_COOL = TAG_PREFIX + "COOL";

        /// <summary>
        /// Filled on the first read of Tags and reused after that.
        /// </summary>
        private static List<string> m_FlavorTags = null;

        private Dictionary<string, float> Scores { get; set; }

        /// <summary>
        /// Builds one "NAME: value;" entry per stored score, with the prefix removed and the value
        /// passed through MathUtility.GetRoundFloat with 2.
        /// </summary>
        private string DebuggerDisplay
        {
            get
            {
                string displayValue = string.Empty;
                foreach (var kvp in Scores)
                    displayValue += $"{kvp.Key.Replace(TAG_PREFIX, string.Empty)}: {MathUtility.GetRoundFloat(kvp.Value, 2)};";

                return displayValue;
            }
        }

        public ScoreSet() { Scores = new Dictionary<string, float>(); }
        public ScoreSet(ScoreSet s) : this()
        {
            if (s == null) return;

            foreach (var key in s.Scores.Keys)
                Scores.Add(key, s.Scores[key]);
        }
        /// <summary>
        /// For example, (TAG_SWEET, 3, TAG_PROOF, 80f) stores 3 and 80. Only boxed float or int
        /// values are accepted, so a double such as 2.5 throws. A null value skips its tag, and a
        /// repeated tag keeps its last value.
        /// </summary>
        public ScoreSet(params object[] tagsAndValues) : this()
        {
            if (tagsAndValues == null || tagsAndValues.Length % 2 != 0) throw new ArgumentException();

            string curTag = null;
            for (int i = 0; i < tagsAndValues.Length; i++)
            {
                if (i % 2 == 0)
                    curTag = (string)tagsAndValues[i];
                else if(tagsAndValues[i] != null)
                {
                    if (string.IsNullOrEmpty(curTag) || !Tags.Contains(curTag)) throw new ArgumentException("Missing tag for value");

                    float? curScore = null;
                    if (tagsAndValues[i] is float)
                    {
                        float score = (float)tagsAndValues[i];
                        curScore = score;
                    }
                    else if (tagsAndValues[i] is int)
                    {
                        int score = (int)tagsAndValues[i];
                        curScore = score;
                    }

                    if (curScore == null) throw new ArgumentException("Value provided cannot be converted to float");

                    if (Scores.ContainsKey(curTag))
                        Scores[curTag] = curScore.Value;
                    else
                        Scores.Add(curTag, curScore.Value);
                }
            }
        }

        public bool Equals(ScoreSet other)
        {
            if (other == null || other.Scores.Count != Scores.Count) return false;

            foreach (var key in Scores.Keys)
            {
                if (!other.Scores.ContainsKey(key)) return false;
                if (Scores[key] != other.Scores[key]) return false;
            }

            return true;
        }
        public override bool Equals(object obj)
        {
            var other = obj as ScoreSet;
            if (other == null) return false;

            return Equals(other);
        }
        public override int GetHashCode()
        {
            return Scores.GetHashCode();
        }

        public void Add(ScoreSet s)
        {
            Combine(s, 1);
        }
        public void Subtract(ScoreSet s)
        {
            Combine(s, -1);
        }
        /// <summary>
        /// Divide(2) multiplies by 0.5, halving every included score. A p of 0 gives a multiplier
        /// of float infinity.
        /// </summary>
        public void Divide(float p, bool includeProof = false)
        {
            Multiply((1f / p), includeProof);
        }
        /// <summary>
        /// Loops over a copy of the keys so that assigning values does not change the collection
        /// being enumerated. Proof keeps its value unless includeProof is true.
        /// </summary>
        public void Multiply(float p, bool includeProof = false)
        {
            foreach(var tag in new List<string>(Scores.Keys))
                if(!tag.Equals(TAG_PROOF) || includeProof)
                    Scores[tag] = Scores[tag] * p;
        }
        /// <summary>
        /// Scores on both sides are averaged, and a score on only one side is halved: own sweet 4
        /// with none in s becomes 2, and bitter 6 found only in s is stored as 3. Proof follows the
        /// same rule, with no clamping.
        /// </summary>
        public void Merge(ScoreSet s)
        {
            if (s == null) s = new ScoreSet();

            foreach (var tag in Tags)
            {
                if (Scores.ContainsKey(tag) && s.Scores.ContainsKey(tag))
                    Scores[tag] = (Scores[tag] + s.Scores[tag]) / 2;
                else if (Scores.ContainsKey(tag) && !s.Scores.ContainsKey(tag))
                    Scores[tag] = (Scores[tag]) / 2;
                else if (!Scores.ContainsKey(tag) && s.Scores.ContainsKey(tag))
                    Scores.Add(tag, s.Scores[tag] / 2);
            }
        }
        /// <summary>
        /// Averages only shared tags. A score present only here is kept, and one present only in s
        /// is copied at full value.
        /// </summary>
        public void CrossMerge(ScoreSet s)
        {
            if (s == null) s = new ScoreSet();

            foreach (var tag in Tags)
            {
                if (Scores.ContainsKey(tag) && s.Scores.ContainsKey(tag))
                    Scores[tag] = (Scores[tag] + s.Scores[tag]) / 2;
                else if(!Scores.ContainsKey(tag) && s.Scores.ContainsKey(tag))
                        Scores.Add(tag, s.Scores[tag]);
            }
        }
        /// <summary>
        /// Sums, rather than averages, the absolute differences over tags present in both sets:
        /// sweet 4 against 7 plus tart 2 against 1 gives an offset of 4. Proof is skipped by
        /// default. The method returns false, with an offset of 0, when no included tag is shared.
        /// </summary>
        public bool TryGetOffSet(ScoreSet s, out float offset, bool includeProof = false)
        {
            offset = 0;
            if (s == null) return false;

            int count = 0;
            foreach (var tag in new List<string>(Scores.Keys))
            {
                if (!tag.Equals(TAG_PROOF) || includeProof)
                {
                    if (s.Scores.ContainsKey(tag))
                    {
                        offset += Math.Abs(Scores[tag] - s.Scores[tag]);
                        count++;
                    }
                }
            }

            return count > 0;
        }
        /// <summary>
        /// Clamps each stored score into the proof scale or the flavor scale. Tags that are absent
        /// stay absent.
        /// </summary>
        public void Constrain()
        {
            foreach (var tag in new List<string>(Scores.Keys))
            {
                if (Scores.ContainsKey(tag))
                {
                    float ceiling = NORMALIZED_SCALE_CEILING;
                    float floor = NORMALIZED_SCALE_FLOOR;
                    if (tag.Equals(TAG_PROOF))
                    {
                        ceiling = PROOF_CEILING;
                        floor = PROOF_FLOOR;
                    }

                    if (Scores[tag] > ceiling)
                        Scores[tag] = ceiling;
                    else if (Scores[tag] < floor)
                        Scores[tag] = floor;
                }
            }
        }
        /// <summary>
        /// Returns true if any stored tag also appears in s, whatever the scores are.
        /// </summary>
        public bool Intersects(ScoreSet s)
        {
            if (s == null) return false;

            foreach (var tag in Scores.Keys)
                if (s.Scores.ContainsKey(tag)) return true;

            return false;
        }

        public float? GetScore(string tag)
        {
            if (Scores.ContainsKey(tag))
                return Scores[tag];

            return null;
        }
        /// <summary>
        /// Null removes the tag; any other value inserts or replaces it. The tag is not checked
        /// against Tags.
        /// </summary>
        public void SetScore(string tag, float? value)
        {
            if (Scores.ContainsKey(tag))
            {
                if (value == null)
                    Scores.Remove(tag);
                else Scores[tag] = value.Value;
            }
            else if(value != null)
                Scores.Add(tag, value.Value);
        }

        public float? this[string tag]
        {
            get
            {
                return GetScore(tag);
            }
            set
            {
                SetScore(tag, value);
            }
        }
        /// <summary>
        /// True only when proof is the single stored score.
        /// </summary>
        public bool IsProofOnly
        {
            get
            {
                return Scores.Count == 1 && Scores.ContainsKey(TAG_PROOF);
            }
        }
        /// <summary>
        /// Returns the cached list instance itself, so a caller that changes it changes the tag
        /// list for every ScoreSet and ScoreRangeSet operation.
        /// </summary>
        public static List<string> Tags
        {
            get
            {
                if (m_FlavorTags == null)
                {
                    m_FlavorTags = new List<string>();
                    var flavorFields = typeof(ScoreSet).GetFields(BindingFlags.Public | BindingFlags.Static);
                    foreach (var fi in flavorFields)
                    {
                        var curTag = fi.GetValue(null) as string;
                        if (curTag != null)
                            if (curTag.StartsWith(TAG_PREFIX))
                                m_FlavorTags.Add(curTag);
                    }
                }

                return m_FlavorTags;
            }
        }

        /// <summary>
        /// For flavor tags, each score in s is multiplied by modifier and added, with no clamping,
        /// so Subtract can drive scores below 0. A tag found only in s is added as modifier times
        /// its score.
        /// </summary>
        public void Combine(ScoreSet s, int modifier)
        {
            if (s == null) s = new ScoreSet();

            foreach (var tag in Tags)
            {
                // Proof becomes the average of the own value and modifier times the value in s,
                // then is clamped to 0–200. With own 80 and s 40, Add gives 60 and Subtract gives
                // 20. A one-sided own proof is halved, and a proof found only in s is copied as it
                // is, even by Subtract.
                if (tag.Equals(TAG_PROOF))
                {
                    if (Scores.ContainsKey(tag) && s.Scores.ContainsKey(tag))
                        Scores[tag] = (Scores[tag] + (s.Scores[tag] * modifier)) / 2;
                    else if (Scores.ContainsKey(tag) && !s.Scores.ContainsKey(tag))
                        Scores[tag] = (Scores[tag]) / 2;
                    else if (!Scores.ContainsKey(tag) && s.Scores.ContainsKey(tag))
                        Scores.Add(tag, s.Scores[tag]);

                    if (Scores.ContainsKey(tag))
                    {
                        if (Scores[tag] > PROOF_CEILING)
                            Scores[tag] = PROOF_CEILING;
                        else if (Scores[tag] < PROOF_FLOOR)
                            Scores[tag] = PROOF_FLOOR;
                    }
                }
                else
                {
                    if (Scores.ContainsKey(tag) && s.Scores.ContainsKey(tag))
                        Scores[tag] = Scores[tag] + (s.Scores[tag] * modifier);
                    else if (!Scores.ContainsKey(tag) && s.Scores.ContainsKey(tag))
                        Scores.Add(tag, s.Scores[tag] * modifier);
                }
            }
        }
    }
}
