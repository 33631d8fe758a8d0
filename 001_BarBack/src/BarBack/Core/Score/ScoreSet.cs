/*
 * Keeps one float score per tag and combines score sets tag by tag. The list of valid tags is
 * found once, by reflection over the public static string fields that start with the tag prefix,
 * and is then cached for the process. Proof is handled apart from the flavor tags in several ways.
 * When sets are combined it is averaged instead of summed. Scaling skips it unless asked. It is
 * kept within 0 to 200 instead of the 0 to 10 used for flavors.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;

using BarBack.Utility;

namespace BarBack.Core.Score
{
    [DebuggerDisplay("{DebuggerDisplay}")]
    public class ScoreSet : IEquatable<ScoreSet>
    {
        /// <summary>
        /// Proof bounds, used by Constrain, by Combine's clamp and by ScoreSetCollection.Normalize.
        /// They are floats, not strings, so Tags does not pick them up.
        /// </summary>
        public static float PROOF_CEILING = 200;
        public static float PROOF_FLOOR = 0;

        /// <summary>
        /// Bounds for every non-proof tag. Constrain applies them, and ScoreSetCollection.Normalize
        /// maps onto them.
        /// </summary>
        public static float NORMALIZED_SCALE_CEILING = 10.0f;
        public static float NORMALIZED_SCALE_FLOOR = 0.0f;

        /// <summary>
        /// This field is private, and GetFields in Tags asks only for public fields, so the prefix
        /// itself is never listed as a tag.
        /// </summary>
        private static string TAG_PREFIX = "SCORE_TAG_";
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
        /// Filled on the first read of Tags and reused afterwards.
        /// </summary>
        private static List<string> m_FlavorTags;
        /// <summary>
        /// No null is ever stored here: SetScore removes the key instead.
        /// </summary>
        private Dictionary<string, float> Scores { get; set; }

        /// <summary>
        /// Lists each tag without its prefix, followed by its score rounded through
        /// MathUtility.GetRoundFloat to two places and a semicolon.
        /// </summary>
        private string DebuggerDisplay
        {
            get
            {
                string s = string.Empty;
                foreach (KeyValuePair<string, float> kvp in Scores)
                {
                    s += string.Format("{0}: {1};", kvp.Key.Replace(TAG_PREFIX, string.Empty), MathUtility.GetRoundFloat(kvp.Value, 2));
                }
                return s;
            }
        }

        /// <summary>
        /// True only when proof is the single entry, so an empty set is not proof-only.
        /// </summary>
        public bool IsProofOnly => Scores.Count == 1 && Scores.ContainsKey(TAG_PROOF);
        
        /// <summary>
        /// Collects the values of every public static string field that begins with TAG_PREFIX,
        /// which are the TAG_ constants above. The list follows the order that reflection returns.
        /// </summary>
        public static List<string> Tags
        {
            get
            {
                if (m_FlavorTags == null)
                {
                    List<string> tags = new List<string>();
                    FieldInfo[] flavorTags = typeof(ScoreSet).GetFields(BindingFlags.Public | BindingFlags.Static);
                    foreach (FieldInfo fieldInfo in flavorTags)
                    {
                        if (fieldInfo.GetValue(null) is string tag && tag.StartsWith(TAG_PREFIX))
                        {
                            tags.Add(tag);
                        }
                    }
                    m_FlavorTags = tags;
                }
                return m_FlavorTags;
            }
        }

        /// <summary>
        /// Reading a missing tag gives null; assigning null removes the tag.
        /// </summary>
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

        public ScoreSet()
        {
            Scores = new Dictionary<string, float>();
        }

        /// <summary>
        /// Copies every entry. Scores are floats, so the two sets are independent afterwards.
        /// </summary>
        public ScoreSet(ScoreSet s) : this()
        {
            if (s == null)
            {
                return;
            }

            foreach (string tag in s.Scores.Keys)
            {
                Scores.Add(tag, s.Scores[tag]);
            }
        }

        /// <summary>
        /// Takes alternating tag and number arguments, for example (TAG_SWEET, 3, TAG_PROOF, 80f).
        /// Only float and int values are accepted, so a double such as 3.0 throws. A null value
        /// skips its pair, and a repeated tag keeps the last value.
        /// </summary>
        public ScoreSet(params object[] tagsAndValues) : this()
        {
            if (tagsAndValues == null || tagsAndValues.Length % 2 != 0)
            {
                throw new ArgumentException();
            }

            string tag = null;
            for (int i = 0; i < tagsAndValues.Length; i++)
            {
                // We have a tag
                if (i % 2 == 0)
                {
                    tag = (string)tagsAndValues[i];
                }
                // We have a value
                else if (tagsAndValues[i] != null)
                {
                    // The check runs only when a non-null value is reached. It rejects null or
                    // empty tags and tags not in Tags.
                    if (string.IsNullOrEmpty(tag) || !Tags.Contains(tag))
                    {
                        throw new ArgumentException("Missing tag for value");
                    }

                    float? value = null;
                    if (tagsAndValues[i] is float valueF)
                    {
                        value = valueF;
                    }
                    else if (tagsAndValues[i] is int valueI)
                    {
                        value = valueI;
                    }

                    if (!value.HasValue)
                    {
                        throw new ArgumentException("Value provided cannot be converted to float");
                    }

                    if (Scores.ContainsKey(tag))
                    {
                        Scores[tag] = value.Value;
                    }
                    else
                    {
                        Scores.Add(tag, value.Value);
                    }
                }
            }
        }

        /// <summary>
        /// Sets are equal when they hold the same tags with exactly equal floats. There is no
        /// tolerance, so any rounding difference makes two sets unequal.
        /// </summary>
        public bool Equals(ScoreSet other)
        {
            if (other == null || other.Scores.Count != Scores.Count)
            {
                return false;
            }

            foreach (string flavorTag in Scores.Keys)
            {
                if (!other.Scores.ContainsKey(flavorTag))
                {
                    return false;
                }

                if (Scores[flavorTag] != other.Scores[flavorTag])
                {
                    return false;
                }
            }
            return true;
        }

        public override bool Equals(object obj)
        {
            ScoreSet fSet = obj as ScoreSet;
            return fSet != null && Equals(fSet);
        }

        /// <summary>
        /// Only tag names feed the hash, so sets that Equals treats as equal always hash alike.
        /// Sets with the same tags but different scores collide.
        /// </summary>
        public override int GetHashCode()
        {
            int hash = 0;
            foreach (string tag in Scores.Keys)
            {
                hash ^= tag.GetHashCode();
            }
            return hash;
        }

        /// <summary>
        /// Calls Combine with modifier 1, which sums flavors but averages proof.
        /// </summary>
        public void Add(ScoreSet s)
        {
            Combine(s, 1);
        }

        public void Subtract(ScoreSet s)
        {
            Combine(s, -1);
        }

        /// <summary>
        /// Scales by the reciprocal, so Divide(4) is Multiply(0.25). Proof is left alone unless
        /// includeProof is true.
        /// </summary>
        public void Divide(float p, bool includeProof = false)
        {
            Multiply(1f / p, includeProof);
        }

        public void Multiply(float p, bool includeProof = false)
        {
            // Loops over a copy of the keys so that writing Scores inside the loop does not
            // disturb the enumeration.
            foreach (string tag in new List<string>(Scores.Keys))
            {
                if (tag.Equals(TAG_PROOF) && !includeProof)
                {
                    continue;
                }

                // The result is not clamped; Constrain pulls scores back into range.
                Scores[tag] = Scores[tag] * p;
            }
        }

        /// <summary>
        /// Averages each tag with s and counts a missing side as zero. 6 here with none in s gives
        /// 3, and 6 only in s is added as 3. Proof is handled the same as the flavors here.
        /// </summary>
        public void Merge(ScoreSet s)
        {
            if (s == null)
            {
                s = new ScoreSet();
            }

            foreach (string tag in Tags)
            {
                if (Scores.ContainsKey(tag) && s.Scores.ContainsKey(tag))
                {
                    Scores[tag] = (Scores[tag] + s.Scores[tag]) / 2f;
                }
                else if (Scores.ContainsKey(tag) && !s.Scores.ContainsKey(tag))
                {
                    Scores[tag] = Scores[tag] / 2f;
                }
                else if (!Scores.ContainsKey(tag) && s.Scores.ContainsKey(tag))
                {
                    Scores.Add(tag, s.Scores[tag]/2f);
                }
            }
        }

        /// <summary>
        /// Averages tags that both sets hold. A tag only here is kept, and a tag only in s is
        /// copied in at full value.
        /// </summary>
        public void CrossMerge(ScoreSet s)
        {
            if (s == null)
            {
                s = new ScoreSet();
            }

            foreach (string tag in Tags)
            {
                if (Scores.ContainsKey(tag) && s.Scores.ContainsKey(tag))
                {
                    Scores[tag] = (Scores[tag] + s.Scores[tag]) / 2f;
                }
                else if (!Scores.ContainsKey(tag) && s.Scores.ContainsKey(tag))
                {
                    Scores.Add(tag, s.Scores[tag]);
                }
            }
        }

        /// <summary>
        /// Sums the absolute differences over tags both sets hold, looping over this set's keys.
        /// Sweet 4 vs 7 and bitter 2 vs 1 give 4, and the sum is not averaged. When no tag is
        /// shared it returns false with offset 0, so a caller can tell no overlap apart from a
        /// perfect match.
        /// </summary>
        public bool TryGetOffSet(ScoreSet s, out float offset, bool includeProof = false)
        {
            offset = 0.0f;

            if (s == null)
            {
                return false;
            }

            int flavorCount = 0;
            foreach (string tag in new List<string>(Scores.Keys))
            {
                if (tag.Equals(TAG_PROOF) && !includeProof)
                {
                    continue;
                }

                if (s.Scores.ContainsKey(tag))
                {
                    offset += Math.Abs(Scores[tag] - s.Scores[tag]);
                    flavorCount++;
                }
            }

            return flavorCount != 0;
        }

        /// <summary>
        /// Clamps each score into its range: proof between PROOF_FLOOR and PROOF_CEILING, every
        /// other tag into the normalized scale. So sweet 12 becomes 10 and sweet -1 becomes 0.
        /// </summary>
        public void Constrain()
        {
            foreach (string flavorTag in new List<string>(Scores.Keys))
            {
                if (Scores.ContainsKey(flavorTag))
                {
                    float ceiling = NORMALIZED_SCALE_CEILING;
                    float floor = NORMALIZED_SCALE_FLOOR;

                    if (flavorTag.Equals(TAG_PROOF))
                    {
                        ceiling = PROOF_CEILING;
                        floor = PROOF_FLOOR;
                    }

                    if (Scores[flavorTag] > ceiling)
                    {
                        Scores[flavorTag] = ceiling;
                    }
                    else if (Scores[flavorTag] < floor)
                    {
                        Scores[flavorTag] = floor;
                    }
                }
            }
        }

        /// <summary>
        /// True if any tag is held by both sets, whatever the values. Null gives false.
        /// </summary>
        public bool Intersects(ScoreSet s)
        {
            if (s == null)
            {
                return false;
            }

            foreach (string tag in Scores.Keys)
            {
                if (s.Scores.ContainsKey(tag))
                {
                    return true;
                }
            }
            return false;
        }

        public float? GetScore(string tag)
        {
            if (!Scores.ContainsKey(tag))
            {
                return null;
            }

            return Scores[tag];
        }

        /// <summary>
        /// Null removes the tag, or does nothing if it is absent; a value adds or replaces it.
        /// </summary>
        internal void SetScore(string tag, float? value)
        {
            // Has this tag, remove or replace it
            if (Scores.ContainsKey(tag))
            {
                if (!value.HasValue)
                {
                    Scores.Remove(tag);
                }
                else
                {
                    Scores[tag] = value.Value;
                }
            }
            // Doesn't have this tag, add it
            else
            {
                if (value.HasValue)
                {
                    Scores.Add(tag, value.Value);
                }
            }
        }

        /// <summary>
        /// Adds s tag by tag when modifier is 1 and subtracts it when modifier is -1; a null s
        /// counts as empty. A flavor held by both takes the signed value, unclamped, so sweet 5
        /// minus 2 gives 3. A flavor only in s is added times the modifier, so Subtract can leave a
        /// negative score. A flavor only here is kept.
        /// </summary>
        public void Combine(ScoreSet s, int modifier)
        {
            if (s == null)
            {
                s = new ScoreSet();
            }

            foreach (string tag in Tags)
            {
                if (tag.Equals(TAG_PROOF))
                {
                    if (Scores.ContainsKey(tag) && s.Scores.ContainsKey(tag))
                    {
                        // Proof held by both becomes the average of this proof and the signed
                        // other one. 80 add 40 gives 60, and 80 subtract 40 gives 20.
                        Scores[tag] = (Scores[tag] + (s.Scores[tag] * modifier)) / 2f;
                    }
                    else if (Scores.ContainsKey(tag) && !s.Scores.ContainsKey(tag))
                    {
                        // Proof held only here is halved, as if the other side were zero.
                        Scores[tag] = Scores[tag] / 2f;
                    }
                    else if (!Scores.ContainsKey(tag) && s.Scores.ContainsKey(tag))
                    {
                        // Proof held only in s is copied without the modifier, so Subtract brings
                        // in the positive value.
                        Scores.Add(tag, s.Scores[tag]);
                    }

                    // After any proof change the result is clamped to the proof range, so a
                    // subtraction cannot leave proof below PROOF_FLOOR.
                    if (Scores.ContainsKey(tag))
                    {
                        if (Scores[tag] > PROOF_CEILING)
                        {
                            Scores[tag] = PROOF_CEILING;
                        }
                        else if (Scores[tag] < PROOF_FLOOR)
                        {
                            Scores[tag] = PROOF_FLOOR;
                        }
                    }
                    continue;
                }

                if (Scores.ContainsKey(tag) && s.Scores.ContainsKey(tag))
                {
                    Scores[tag] = Scores[tag] + (s.Scores[tag] * modifier);
                }
                else if (!Scores.ContainsKey(tag) && s.Scores.ContainsKey(tag))
                {
                    Scores.Add(tag, s.Scores[tag] * modifier);
                }
            }
        }
    }
}
