/*
 * Holds named BBCode parser configurations. Each configuration keeps a mutable list of BBTag
 * entries, which are looked up and removed by key without regard to case, plus two flags that
 * start as true. A single shared container is created on first access to Instance, under a lock.
 * It registers the "default" and "cms" tag sets and then hands out configurations by name.
 */
using System.Collections.Generic;
using Microsoft.Extensions.Logging;

namespace QuaraNo.Cms.BBCode;

public class BBCodeParserConfiguration
{
    public ILogger Logger { get; set; }

    public List<BBTag> Tags => _tags;

    /// <summary>
    /// Matches keys with an ordinal, case-insensitive comparison, so "B" finds a tag keyed "b".
    /// </summary>
    public bool Contains(string tagName)
    {
        foreach (BBTag tag in Tags)        
        {
            if (string.Equals(tag.Key, tagName, System.StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Matches are collected first and removed afterwards, because removing from _tags while
    /// enumerating it would throw. Every tag with a matching key goes, duplicates included. The
    /// comparison here ignores case under the current culture rather than ordinally.
    /// </summary>
    public void Remove(string tag)
    {
        List<BBTag> removeList = [];

        foreach (BBTag tg in _tags)
        {
            if (string.Compare(tg.Key, tag, true) == 0)
            {
                removeList.Add(tg);
            }
        }

        if (removeList.Count > 0)
        {
            foreach (var tg in removeList)
            {
                _tags.Remove(tg);
            }
        }
    }

    public bool ReplaceLineFeed
    {
        get { return _ReplaceLineFeed; }
        set { _ReplaceLineFeed = value; }
    }

    public bool SimpleHTMLEncode
    {
        get { return _SimpleHTMLEncode; }
        set { _SimpleHTMLEncode = value; }
    }

    private List<BBTag> _tags = [];
    private bool _ReplaceLineFeed = true;
    private bool _SimpleHTMLEncode = true; //http://www.phpbb.com/phpBB/viewtopic.php?t=238179
}

public class BBCodeConfigurationContainer
{
    private static BBCodeConfigurationContainer instance;

    private Dictionary<string, BBCodeParserConfiguration> _dict = [];

    private BBCodeConfigurationContainer() { }

    public static BBCodeConfigurationContainer Instance
    {
        get
        {
            // Locking around the null check means Init runs once, even when the first calls to
            // Instance arrive on several threads together.
            lock (typeof(BBCodeConfigurationContainer))
            {
                if (instance == null)
                {
                    instance = new BBCodeConfigurationContainer();
                    instance.Init();
                }
            }
            return instance;
        }
    }

    public BBCodeParserConfiguration this[string index]
    {
        get
        {
            // Unknown names give null rather than an exception. Keys are compared
            // case-sensitively, so "Default" does not find "default".
            if (!_dict.ContainsKey(index)) return null;
            return _dict[index];
        }
    }

    public void Add(string Index, BBCodeParserConfiguration Config)
    {
        _dict.AddOrReplace(Index, Config);
    }

    private void Init()
    {
        Add("default", new DefaultTagSet());
        Add("cms", new CmsTagSet());
    }
}
