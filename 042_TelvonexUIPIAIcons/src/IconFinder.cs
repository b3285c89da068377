/*
 * Picks an embedded PNG icon for a device model string by scoring every icon resource against the
 * request. The constructor parses each icon resource name once into a ModelInfo.
 * TryGetIconResourceName parses the requested model the same way, scores all candidates and keeps
 * the highest, breaking ties by resource name. TryGetIcon then opens the winning resource and
 * returns a copy of its image. ModelInfo splits a name into a whitespace-free comparable form, a
 * base model without the hyphen suffix, the hyphen-separated variant segments and a model number.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;

namespace Telvonex.UI.PIAIcons
{
    /// <summary>
    ///     Finds the best embedded <see cref="Image"/> for a device model name.
    /// </summary>
    public class IconFinder : IIconFinder
    {
        private const string IconExtension = ".png";
        /// <summary>
        /// Model scores are spaced by at least 50, so the variant bonuses added later (at most 20)
        /// can reorder candidates only within one model tier.
        /// </summary>
        private const int ExactMatchScore = 300;
        private const int BaseModelMatchScore = 200;
        private const int SubstringMatchScore = 100;
        private const int ModelNumberMatchScore = 50;
        private const int ExactVariantBonus = 20;
        private const int GenericVariantBonus = 10;
        private const int MaxVariantSegmentBonus = 9;

        private readonly Assembly assembly;
        /// <summary>
        /// Built once in the constructor and never changed; each entry's Source is the full
        /// manifest resource name.
        /// </summary>
        private readonly IReadOnlyList<ModelInfo> iconResources;

        /// <summary>
        ///     Initializes a new instance of the <see cref="IconFinder"/> class.
        /// </summary>
        public IconFinder()
        {
            this.assembly = Assembly.GetExecutingAssembly();
            // Only resources under the icon prefix with a .png extension are kept, so the scan
            // happens once per instance rather than per lookup.
            this.iconResources = this.assembly.GetManifestResourceNames()
                .Where(IsIconResourceName)
                .Select(ModelInfo.Parse)
                .ToList();
        }

        /// <summary>
        ///     Tries to load the best matching device icon for a model name.
        /// </summary>
        /// <param name="model">Device model name.</param>
        /// <param name="iconImage">The best matching icon, if found.</param>
        /// <returns>
        ///     <see langword="true"/> when an icon was found; otherwise, <see langword="false"/>.
        /// </returns>
        public bool TryGetIcon(string model, out Image iconImage)
        {
            iconImage = null;
            if (!this.TryGetIconResourceName(model, out string resourceName))
            {
                return false;
            }

            // The resource name comes from the cached list, so a null stream is not expected, but
            // it is still reported as not found.
            using (Stream stream = this.assembly.GetManifestResourceStream(resourceName))
            {
                if (stream == null)
                {
                    return false;
                }

                using (Image image = Image.FromStream(stream))
                {
                    // Copying into a new Bitmap lets the returned image outlive the stream and the
                    // source image, which are both disposed here; the caller owns the returned
                    // Bitmap.
                    iconImage = new Bitmap(image);
                }

                return true;
            }
        }

        /// <summary>
        ///     Tries to find the best matching device icon resource name for a model name.
        /// </summary>
        /// <param name="model">Device model name.</param>
        /// <param name="resourceName">The best matching embedded resource name, if found.</param>
        /// <returns>
        ///     <see langword="true"/> when an icon was found; otherwise, <see langword="false"/>.
        /// </returns>
        public bool TryGetIconResourceName(string model, out string resourceName)
        {
            resourceName = null;
            // The request must start with the prefix followed by a space, so "TELVONEXM3045" is
            // rejected even though resource names are compared without spaces.
            if (string.IsNullOrWhiteSpace(model) || !model.StartsWith(ModelInfo.ModelPrefix + " ", StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }

            ModelInfo requestedModel = ModelInfo.Parse(model);
            if (!requestedModel.HasIdentifier)
            {
                return false;
            }

            // Candidates scoring 0 are dropped; equal scores are ordered by resource name ignoring
            // case, so the same input always yields the same resource.
            var bestMatch = this.iconResources
                .Select(candidate => new
                {
                    Candidate = candidate,
                    Score = GetMatchScore(requestedModel, candidate)
                })
                .Where(match => match.Score > 0)
                .OrderByDescending(match => match.Score)
                .ThenBy(match => match.Candidate.Source, StringComparer.OrdinalIgnoreCase)
                .FirstOrDefault();

            resourceName = bestMatch?.Candidate.Source;

            return resourceName != null;
        }

        /// <summary>
        ///     Gets all icon resource names.
        /// </summary>
        /// <returns>
        ///     Collection of icon resource names.
        /// </returns>
        public Collection<string> GetIconResourceNames()
        {
            return new Collection<string>(this.iconResources.Select(resource => resource.Source).ToList());
        }

        private static bool IsIconResourceName(string resourceName)
        {
            // The prefix check is case-sensitive, but the extension check ignores case, so ".PNG"
            // is accepted.
            return resourceName.StartsWith(ModelInfo.IconResourcePrefix, StringComparison.Ordinal) &&
                   resourceName.EndsWith(IconExtension, StringComparison.OrdinalIgnoreCase);
        }

        private static int GetMatchScore(ModelInfo requested, ModelInfo candidate)
        {
            // An incompatible variant rules the candidate out before any model comparison.
            if (!IsVariantCompatible(requested.VariantSegments, candidate.VariantSegments))
            {
                return 0;
            }

            int modelScore = GetModelScore(requested, candidate);
            if (modelScore == 0)
            {
                return modelScore;
            }

            // A request without variants still accepts a variant icon, at a quarter score using
            // integer division: a base match gives 200 / 4 = 50.
            if (requested.VariantSegments.Length == 0 && candidate.VariantSegments.Length != 0)
            {
                return modelScore / 4;
            }

            // Also covers both sides having no variants. With requested ["V"] and candidate ["V"]
            // and equal comparable models, the score is 300 + 20 = 320.
            if (candidate.VariantSegments.Length == requested.VariantSegments.Length)
            {
                return modelScore + ExactVariantBonus;
            }

            // Only reached when the candidate has fewer segments than the request. Requested
            // ["V","LE"] against candidate ["V"] with equal bases gives 200 + 10 + 1 = 211; a
            // candidate with no variants gets 210.
            return modelScore + GenericVariantBonus + Math.Min(candidate.VariantSegments.Length, MaxVariantSegmentBonus);
        }

        /// <summary>
        /// Tiers are checked from strictest to loosest, and the first hit wins.
        /// </summary>
        private static int GetModelScore(ModelInfo requested, ModelInfo candidate)
        {
            if (candidate.ComparableModel.Equals(requested.ComparableModel, StringComparison.OrdinalIgnoreCase))
            {
                return ExactMatchScore;
            }

            if (candidate.BaseModel.Equals(requested.BaseModel, StringComparison.OrdinalIgnoreCase))
            {
                return BaseModelMatchScore;
            }

            // Containment is tested in both directions, so a shorter request like "TELVONEXM30"
            // matches a "TELVONEXM3045" icon at 100.
            if (candidate.BaseModel.IndexOf(requested.BaseModel, StringComparison.OrdinalIgnoreCase) >= 0 ||
                requested.BaseModel.IndexOf(candidate.BaseModel, StringComparison.OrdinalIgnoreCase) >= 0)
            {
                return SubstringMatchScore;
            }

            // An empty requested model number is skipped so that two empty numbers cannot match.
            if (requested.ModelNumber.Length > 0 && candidate.ModelNumber.Equals(requested.ModelNumber, StringComparison.OrdinalIgnoreCase))
            {
                return ModelNumberMatchScore;
            }

            return 0;
        }

        /// <summary>
        /// A candidate is compatible when either side has no variants, or when its segments are a
        /// leading prefix of the requested ones. For example, ["V"] fits a request of ["V","LE"],
        /// but ["V","LE"] does not fit ["V"].
        /// </summary>
        private static bool IsVariantCompatible(string[] requested, string[] candidate)
        {
            if (requested.Length == 0 || candidate.Length == 0)
            {
                return true;
            }

            if (candidate.Length > requested.Length)
            {
                return false;
            }

            return requested.Take(candidate.Length).SequenceEqual(candidate, StringComparer.OrdinalIgnoreCase);
        }
    }

    internal sealed class ModelInfo
    {
        public const string ModelPrefix = "TELVONEX";
        public const string IconResourcePrefix = "Telvonex.UI.PIAIcons.Icons.";

        private static readonly Regex InvalidCharactersRegex = new Regex(@"(\s+|\\|/|:|\*|\?|<|>|\||"")", RegexOptions.Compiled);
        private static readonly Regex ParenthesesRegex = new Regex(@"\((.*?)\)", RegexOptions.Compiled);
        private static readonly Regex VariantRegex = new Regex(@"(-[A-Za-z0-9]+)+", RegexOptions.Compiled);
        private static readonly char[] WordSeparators = { ' ', '\t' };

        private ModelInfo(string source, string comparableModel, string baseModel, string[] variantSegments, string modelNumber)
        {
            this.Source = source;
            this.ComparableModel = comparableModel;
            this.BaseModel = baseModel;
            this.VariantSegments = variantSegments;
            this.ModelNumber = modelNumber;
        }

        public string Source { get; }

        public string ComparableModel { get; }

        public string BaseModel { get; }

        public string[] VariantSegments { get; }

        public string ModelNumber { get; }

        public bool HasIdentifier
        {
            // The base model must contain a letter or digit after the prefix, so a bare "TELVONEX"
            // finds nothing.
            get { return this.BaseModel.Length > ModelPrefix.Length && this.BaseModel.Skip(ModelPrefix.Length).Any(char.IsLetterOrDigit); }
        }

        /// <summary>
        /// Used for both resource names and requests. Source keeps the raw value, while all derived
        /// fields come from the normalized text.
        /// </summary>
        public static ModelInfo Parse(string value)
        {
            string normalized = value ?? string.Empty;
            if (normalized.StartsWith(IconResourcePrefix, StringComparison.Ordinal))
            {
                // For resources, the namespace prefix and the extension are removed so that only
                // the file-name part is compared.
                normalized = Path.GetFileNameWithoutExtension(normalized.Substring(IconResourcePrefix.Length));
            }

            // Parenthesized text is replaced by a space, so "TELVONEX M3045-VE (Front)" becomes
            // "TELVONEX M3045-VE  ".
            normalized = ParenthesesRegex.Replace(normalized, " ");
            // Whitespace and path-invalid characters are removed, so "TELVONEX M3045-V" compares as
            // "AXISM3045-V" and its base model is "AXISM3045".
            string comparableModel = InvalidCharactersRegex.Replace(normalized, string.Empty);
            // The first run of hyphen groups gives the variants: "-VE" yields ["VE"], and "-V-LE"
            // yields ["V","LE"]. Substring(1) drops the leading hyphen before the split.
            Match variantMatch = VariantRegex.Match(normalized);
            string[] variantSegments = variantMatch.Success
                ? variantMatch.Value.Substring(1).Split('-')
                : new string[0];

            // For "TELVONEX M3045-VE" this gives comparable "TELVONEXM3045-VE", base
            // "TELVONEXM3045", variants ["VE"] and model number "M3045".
            return new ModelInfo(value, comparableModel, TrimVariant(comparableModel), variantSegments, GetModelNumber(normalized));
        }

        private static string GetModelNumber(string name)
        {
            var modelParts = name.Split(WordSeparators, StringSplitOptions.RemoveEmptyEntries);
            // Returns empty unless the first word is the prefix and a second word exists.
            if (modelParts.Length < 2 || !modelParts[0].Equals(ModelPrefix, StringComparison.OrdinalIgnoreCase))
            {
                return string.Empty;
            }

            return TrimVariant(modelParts[1]);
        }

        private static string TrimVariant(string model)
        {
            int variantStart = model.IndexOf('-');
            // Cuts at the first hyphen. A hyphen at index 0 is kept, because the guard requires a
            // position greater than zero.
            return variantStart > 0 ? model.Substring(0, variantStart) : model;
        }
    }
}
