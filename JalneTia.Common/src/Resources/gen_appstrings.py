#!/usr/bin/env python3
"""Writes AppStrings.resx and AppStrings.Designer.cs from the AppStrings names the code uses.

Each value is the plain English that its name spells; where string.Format (or a XAML StringFormat)
passes arguments, the value ends with {0}.. placeholders for them.
"""
import os
import re
import sys
from xml.sax.saxutils import escape

ROOT = sys.argv[1]          # repository root
OUT = sys.argv[2]           # folder for AppStrings.resx and AppStrings.Designer.cs
PARTS = ["Mellatra.Core", "JalneTia.Common", "JalneTia.Android"]

names = set()
formats = {}                # name -> number of arguments passed

def files(ext):
    for part in PARTS:
        for dirpath, dirs, fnames in os.walk(os.path.join(ROOT, part)):
            dirs[:] = [d for d in dirs if d not in ("obj", "bin")]
            for f in fnames:
                if f.endswith(ext):
                    yield os.path.join(dirpath, f)

def split_args(text, start):
    """Top-level arguments of the call whose '(' is at text[start-1]."""
    depth, i, args, cur = 0, start, [], []
    while i < len(text):
        c = text[i]
        if c in '"\'':
            q = c
            j = i + 1
            while j < len(text) and text[j] != q:
                j += 2 if text[j] == '\\' else 1
            cur.append(text[i:j + 1]); i = j + 1; continue
        if c in "([{":
            depth += 1
        elif c in ")]}":
            if depth == 0:
                args.append("".join(cur)); return args
            depth -= 1
        elif c == "," and depth == 0:
            args.append("".join(cur)); cur = []; i += 1; continue
        cur.append(c); i += 1
    return args

NAME = re.compile(r"\bAppStrings\.([A-Za-z_][A-Za-z0-9_]*)")
for path in files(".cs"):
    # AppStrings.Designer.cs is this script's own output: read back, it adds only "resx", from its header.
    if os.path.basename(path) == "AppStrings.Designer.cs":
        continue
    text = open(path, encoding="utf-8", errors="replace").read()
    names.update(NAME.findall(text))
    names.update(re.findall(r"typeof\((?:Resources\.)?AppStrings\),\s*\"([A-Za-z0-9_]+)\"", text))
    for m in re.finditer(r"\b[Ss]tring\.Format\(", text):
        args = split_args(text, m.end())
        if not args:
            continue
        fmt, rest = args[0], args[1:]
        if "AppStrings." not in fmt and rest and "Culture" in fmt:
            fmt, rest = rest[0], rest[1:]
        for n in NAME.findall(fmt):
            formats[n] = max(formats.get(n, 0), len(rest))
for path in files(".xaml"):
    text = open(path, encoding="utf-8", errors="replace").read()
    names.update(re.findall(r"\{x:Static\s+\w+:AppStrings\.([A-Za-z0-9_]+)\}", text))
    for n in re.findall(r"StringFormat=\{x:Static\s+\w+:AppStrings\.([A-Za-z0-9_]+)\}", text):
        formats[n] = max(formats.get(n, 0), 1)

names -= {"Culture", "ResourceManager"}

WORD = re.compile(r"[A-Z]{2,}s(?![a-z])|[A-Z]+(?=[A-Z][a-z])|[A-Z]?[a-z]+|[A-Z]+|\d+")
PROPER = {"Xero", "Google", "Android", "Stripe", "Zendesk", "Apple", "Facebook", "Microsoft",
          "Outlook", "Gmail", "Monday", "Tuesday", "Wednesday", "Thursday", "Friday", "Saturday",
          "Sunday", "January", "February", "March", "April", "May", "June", "July", "August",
          "September", "October", "November", "December"}
JOINED = {("Quick", "Books"): "QuickBooks", ("Fresh", "Books"): "FreshBooks",
          ("Pay", "Pal"): "PayPal", ("Whats", "App"): "WhatsApp"}
ROLE_SUFFIX = {"Title", "Text", "Message", "Caption", "Label", "Hint", "Placeholder", "Button"}
# Names the code opens or shares as an address (new Uri, the browser): an address under .example, as ConfigurationHelper's.
ADDRESSES = {"TermsAndConditionsUrl", "PrivacyPolicyUrl", "ReferralTermsAndConditionsUrl", "ReferralBaseUrl"}

def english(name):
    words = WORD.findall(name.replace("_", " "))
    if name in ADDRESSES:
        return "https://app.example/" + "-".join(w.lower() for w in words[:-1]) + "".join("/{%d}" % i for i in range(formats.get(name, 0)))
    merged = []
    for w in words:
        if merged and (merged[-1], w) in JOINED:
            merged[-1] = JOINED[(merged[-1], w)]
        else:
            merged.append(w)
    words = merged
    if len(words) > 2 and words[-1] in ROLE_SUFFIX:
        words = words[:-1]
    out = []
    for i, w in enumerate(words):
        acronym = len(w) > 1 and (w.isupper() or (w[:-1].isupper() and w.endswith("s")))
        if i == 0 or acronym or w in PROPER or w in JOINED.values() or w.isdigit():
            out.append(w[0].upper() + w[1:] if i == 0 else w)
        else:
            out.append(w.lower())
    text = " ".join(out)
    count = formats.get(name, 0)
    if count:
        text += " " + " ".join("{%d}" % i for i in range(count))
    return text

ordered = sorted(names)
os.makedirs(OUT, exist_ok=True)
with open(os.path.join(OUT, "AppStrings.resx"), "w", encoding="utf-8", newline="\n") as f:
    f.write('<?xml version="1.0" encoding="utf-8"?>\n<root>\n')
    f.write('  <resheader name="resmimetype">\n    <value>text/microsoft-resx</value>\n  </resheader>\n')
    f.write('  <resheader name="version">\n    <value>2.0</value>\n  </resheader>\n')
    f.write('  <resheader name="reader">\n    <value>System.Resources.ResXResourceReader, System.Windows.Forms, '
            'Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089</value>\n  </resheader>\n')
    f.write('  <resheader name="writer">\n    <value>System.Resources.ResXResourceWriter, System.Windows.Forms, '
            'Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089</value>\n  </resheader>\n')
    for n in ordered:
        f.write('  <data name="%s" xml:space="preserve">\n    <value>%s</value>\n  </data>\n' % (n, escape(english(n))))
    f.write('</root>\n')

with open(os.path.join(OUT, "AppStrings.Designer.cs"), "w", encoding="utf-8", newline="\n") as f:
    f.write("""//------------------------------------------------------------------------------
// <auto-generated>
//     Strongly typed access to AppStrings.resx, written by a script from the names the code uses.
// </auto-generated>
//------------------------------------------------------------------------------

namespace JalneTia
{
    using System.Globalization;
    using System.Resources;

    /// <summary>
    /// The app's translatable strings; each property looks its name up in AppStrings.resx for Culture.
    /// </summary>
    public class AppStrings
    {
        private static ResourceManager resourceMan;

        protected AppStrings()
        {
        }

        public static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan is null)
                {
                    resourceMan = new ResourceManager("JalneTia.AppStrings", typeof(AppStrings).Assembly);
                }
                return resourceMan;
            }
        }

        public static CultureInfo Culture { get; set; }
""")
    for n in ordered:
        f.write('\n        public static string %s => ResourceManager.GetString("%s", Culture);\n' % (n, n))
    f.write("    }\n}\n")

print(len(ordered), "names,", sum(1 for n in ordered if formats.get(n)), "with placeholders")
