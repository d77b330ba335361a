/*
 * Prepares page titles: one method turns a model's title into view markup, the other joins title
 * parts with a separator, removing backslash escapes from each part through
 * AppendUnescapeForTitle.
 */
using System;
using QuaraNo.Cms.Nodes;

namespace QuaraNo.Cms.Seo;

public class SeoHelper
{
    public virtual string NormalizePageTitleForView(ViewNodeModel model)
    {
        var str = model.PageTitle;

        if (str == null)
        {
            return null;
        }

        return str.Unescape().Replace("\n", "<br/>");
    }

    public virtual string MergeTitleForHeader(string separator, params string?[] items)
    {
        // A null array gives an empty string, and null or empty items add nothing. Example:
        // separator " | " with "Home", null and A\tB (a literal backslash) yields "Home | AB".
        if (items == null) return string.Empty;

        // Optionnel : pré-calcul de capacité pour éviter les reallocs
        int capacity = 0;
        // The capacity counts item characters only, not separators, so the builder may still grow.
        for (int i = 0; i < items.Length; i++)
            capacity += (items[i]?.Length ?? 0);

        var sb = new System.Text.StringBuilder(capacity);

        foreach (var item in items)
        {
            if (string.IsNullOrEmpty(item)) continue;

            // Ajoute le séparateur seulement si le builder a déjà du contenu
            if (sb.Length > 0) sb.Append(separator);

            AppendUnescapeForTitle(sb, item.AsSpan());
        }

        return sb.ToString();
    }

    public virtual void AppendUnescapeForTitle(System.Text.StringBuilder builder, ReadOnlySpan<char> text)
    {
        // A backslash is held until the next character decides the output: s, n and r become a
        // space, t and quotes vanish, and a trailing lone backslash is dropped.
        bool inEscape = false;
        foreach (var ch in text)
        {
            if (inEscape)
            {
                builder.Append(ch switch
                {
                    's' => " ",
                    't' => "",
                    'n' => " ",
                    'r' => " ",
                    '\'' => "",
                    '"' => "",
                    _ => $"{ch}"       // pas de backslash: on remet le caractère brut
                });

                inEscape = false;
                continue;
            }

            if (ch == '\\')
            {
                inEscape = true;
                continue;
            }

            builder.Append(ch);
        }
    }
}
