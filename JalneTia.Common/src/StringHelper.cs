/*
 * Joins items into lines or comma lists, truncates text, builds note descriptions, strips "Entity"
 * from type names, splits separated lists and masks text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace JalneTia
{
	public static class StringHelper
	{
		/// <summary>
		/// Writes each item's trimmed text on its own line, with a newline after the last item too.
		/// </summary>
		public static string GetNewLineSeparatedString(IEnumerable items)
		{
			var sb = new StringBuilder();
			foreach (var item in items)
			{
				sb.AppendLine(item.ToString().Trim());
			}

			return sb.ToString();
		}

		public static string GetCommaSeparatedString(IEnumerable items)
		{
			var sb = new StringBuilder();
			foreach (var item in items)
			{
				// The separator is skipped while the builder is still empty, so leading items with
				// empty text add no leading comma; e.g. "" followed by "a" gives "a".
				if (sb.Length > 0)
				{
					sb.Append(", ");
				}

				sb.Append(item.ToString().Trim());
			}

			return sb.ToString();
		}

		public static string CopyToLength(string str, int maxLength)
		{
			if (str == null)
			{
				return null;
			}

			if (str.Length > maxLength)
			{
				str = str.Substring(0, maxLength);
			}

			return str;
		}

		/// <summary>
		/// Falls back to a file count when the note is empty: a count of 1 gives the single-file
		/// text, and any other count, including 0, uses NumberOfFiles.
		/// </summary>
		public static string GetNoteDescription(string note, int attachmentCount)
		{
			if (!string.IsNullOrEmpty(note))
				return note;

			if (attachmentCount == 1)
				return AppStrings.OneFile;

			return string.Format(AppStrings.NumberOfFiles, attachmentCount);
		}

		public static string GetEntityTypeName(this Entity entity)
		{
			// Replace removes every occurrence of "Entity", not only a suffix; e.g. JobEntity
			// becomes "Job".
			return entity?.GetType().Name
				.Replace("Entity", "");
		}

		public static string GetEntityTypeName(this Type entityType)
		{
			return entityType?.Name.Replace("Entity", "");
		}

		public static string RemoveSpaces(this string value)
		{
			return value?.Replace(" ", string.Empty) ?? string.Empty;
		}

		public static string[] ParseCommaSeparatedString(string value)
		{
			// Splits on commas and semicolons, drops blank pieces and trims the rest; null gives
			// an empty array. For example, "a, b;;c " gives "a", "b", "c".
			return value?.Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries)
				.Where(v => !string.IsNullOrWhiteSpace(v))
				.Select(e => e.Trim())
				.ToArray() ?? new string[0];
		}

		public static string SanitizePercentage(this string text)
		{
			// Replaces the Arabic percent sign with '%'.
			return text?.Replace('٪', '%');
		}

		public static string Obscure(this string value)
		{
			if (string.IsNullOrEmpty(value))
				return value;

			var chars = value.ToCharArray();
			// Masks the first half of the text, rounded up: "abcde" becomes "***de" and "abcd"
			// becomes "**cd".
			var length = (chars.Length + 1) / 2;

			for (var i = 0; i < length; i++)
			{
				chars[i] = '*';
			}

			return new string(chars);
		}

		public static string GetLast(this string value, int numberOfChars)
		{
			// Asking for the full length or more returns the whole string; e.g. "12345678" with 4
			// gives "5678".
			if (string.IsNullOrEmpty(value) || numberOfChars >= value.Length)
				return value;

			return value.Substring(value.Length - numberOfChars);
		}
	}
}
