/*
 * Maps the settings file's sections onto typed System.Configuration classes. Each section exposes
 * its child collections by their element names, and every list is an ElementCollection<T> whose
 * elements are found by the key attribute that KeyElement declares. Layout sections add an active
 * key and resolve it to one layout. Layouts hold keyed entries whose values name descriptors or
 * buttons kept elsewhere in the same section. Values set through the base indexer stay in memory
 * until the owning Configuration is saved.
 */
using System;
using System.Configuration;

namespace sytetoBTASettings
{
    /// <summary>
    /// Key/value collections base, view and send.
    /// </summary>
    public class BaseSection : ConfigurationSection
    {
        /// <summary>
        /// The name in the attribute and the one passed to base[...] must be the same, because each
        /// getter reads the property by that name.
        /// </summary>
        [ConfigurationProperty("base")]
        public KeyValueConfigurationCollection Base
        {
            get
            {
                return (KeyValueConfigurationCollection)base["base"];
            }
        }
        [ConfigurationProperty("view")]
        public KeyValueConfigurationCollection View
        {
            get
            {
                return (KeyValueConfigurationCollection)base["view"];
            }
        }
        [ConfigurationProperty("send")]
        public KeyValueConfigurationCollection Send
        {
            get
            {
                return (KeyValueConfigurationCollection)base["send"];
            }
        }
    }

    public class DeviceSection : ConfigurationSection
    {
        /// <summary>
        /// Typed as PortNameCollection rather than ElementCollection&lt;PortName&gt;, so callers
        /// get the Add(string[]) overload.
        /// </summary>
        [ConfigurationProperty("portNamesPreferred")]
        public PortNameCollection PortNamesPreferred
        {
            get
            {
                return (PortNameCollection)base["portNamesPreferred"];
            }
        }
        [ConfigurationProperty("commands")]
        public ElementCollection<Command> Commands
        {
            get
            {
                return (ElementCollection<Command>)base["commands"];
            }
        }
    }

    /// <summary>
    /// Layouts, and Layout: the one whose key is Active.
    /// </summary>
    public class LayoutSection<T> : ConfigurationSection where T : KeyElement, new()
    {
        [ConfigurationProperty("layouts")]
        public ElementCollection<T> Layouts
        {
            get
            {
                return (ElementCollection<T>)base["layouts"];
            }
        }
        /// <summary>
        /// Has a setter so the active layout can be switched. Only the key is stored, and Layout
        /// resolves it again on each read.
        /// </summary>
        [ConfigurationProperty("active")]
        public string Active
        {
            get
            {
                return (string)base["active"];
            }
            set
            {
                base["active"] = value;
            }
        }
        public T Layout
        {
            get
            {
                // BaseGet with a key that no layout has returns null, so Layout is null when
                // Active names a layout that does not exist, for example one that was removed.
                return this.Layouts[this.Active];
            }
        }
    }

    public class SendKeySection : LayoutSection<SendKeyLayout>
    {
        [ConfigurationProperty("descriptors")]
        public ElementCollection<SendKeyDescriptor> Descriptors
        {
            get
            {
                return (ElementCollection<SendKeyDescriptor>)base["descriptors"];
            }
        }
        [ConfigurationProperty("buttons")]
        public ElementCollection<SendKeyButton> Buttons
        {
            get
            {
                return (ElementCollection<SendKeyButton>)base["buttons"];
            }
        }
    }

    public class ProtocolSection : LayoutSection<ProtocolLayout>
    {
        [ConfigurationProperty("descriptors")]
        public ProtocolDescriptorCollection Descriptors
        {
            get
            {
                return (ProtocolDescriptorCollection)base["descriptors"];
            }
        }
    }

    /// <summary>
    /// Base of all elements kept in an ElementCollection.
    /// </summary>
    public class KeyElement : ConfigurationElement
    {
        /// <summary>
        /// IsKey makes key the identity that GetElementKey returns, so ElementCollection lookups,
        /// ContainsKey and replacement all go by this attribute.
        /// </summary>
        [ConfigurationProperty("key", IsKey = true)]
        public string Key
        {
            get
            {
                return (string)base["key"];
            }
            set
            {
                base["key"] = value;
            }
        }
    }

    public class NamedElement : KeyElement
    {
        [ConfigurationProperty("name")]
        public string Name
        {
            get
            {
                return (string)base["name"];
            }
        }
    }

    /// <summary>
    /// A keyed element with a description text.
    /// </summary>
    public class DescribedElement : KeyElement
    {
        /// <summary>
        /// Needed by the new() constraint of ElementCollection&lt;T&gt;, which creates layouts with
        /// new T().
        /// </summary>
        public DescribedElement()
        {
        }
        public DescribedElement(string key, string description)
        {
            this.Key = key;
            // Description is an element-typed property that the configuration system instantiates
            // itself, so Text can be set right after Key without creating a TextElement.
            this.Description.Text = description;
        }
        [ConfigurationProperty("description")]
        public TextElement Description
        {
            get
            {
                return (TextElement)base["description"];
            }
        }
    }

    public class TextElement : ConfigurationElement
    {
        [ConfigurationProperty("text")]
        public string Text
        {
            get
            {
                return (string)base["text"];
            }
            set
            {
                base["text"] = value;
            }
        }
    }

    /// <summary>
    /// One keyed collection for every list of the settings; elements keep their order.
    /// </summary>
    public class ElementCollection<T> : ConfigurationElementCollection where T : KeyElement, new()
    {
        /// <summary>
        /// Called by the configuration system for each element it reads from the file, which is why
        /// T must have a public parameterless constructor.
        /// </summary>
        protected override ConfigurationElement CreateNewElement()
        {
            return new T();
        }
        protected override object GetElementKey(ConfigurationElement element)
        {
            return ((T)element).Key;
        }
        public T this[int index]
        {
            get
            {
                return (T)BaseGet(index);
            }
        }
        /// <summary>
        /// new hides the indexer that ConfigurationElement has for property names, so a string
        /// index on this collection means an element key, not a property name.
        /// </summary>
        public new T this[string key]
        {
            get
            {
                return (T)BaseGet(key);
            }
            set
            {
                // Removing first lets the setter replace an element instead of adding a second one
                // under a taken key. It removes by the key argument but adds under value.Key, so
                // this["COM3"] = new PortName("COM4") removes COM3 and adds COM4.
                if (BaseGet(key) != null)
                {
                    BaseRemove(key);
                }
                BaseAdd(value);
            }
        }
        public bool ContainsKey(string key)
        {
            // Relies on BaseGet returning null for an unknown key, so this is true exactly when an
            // element with that key is stored.
            return BaseGet(key) != null;
        }
        public void Add(T element)
        {
            BaseAdd(element);
        }
        public void RemoveAt(int index)
        {
            BaseRemoveAt(index);
        }
        public void Clear()
        {
            BaseClear();
        }
    }

    /// <summary>
    /// A favourite serial port; its name is its key.
    /// </summary>
    public class PortName : KeyElement
    {
        public PortName()
        {
        }
        /// <summary>
        /// The port name is stored only as the key, so Name and Key always agree.
        /// </summary>
        public PortName(string name)
        {
            this.Key = name;
        }
        public string Name
        {
            get
            {
                return this.Key;
            }
        }
    }

    public class PortNameCollection : ElementCollection<PortName>
    {
        /// <summary>
        /// Adds the names in array order; an empty array adds nothing.
        /// </summary>
        public void Add(string[] names)
        {
            foreach (string name in names)
            {
                this.Add(new PortName(name));
            }
        }
    }

    /// <summary>
    /// A device command: Key is what is sent, Name.Text what the list shows.
    /// </summary>
    public class Command : KeyElement
    {
        /// <summary>
        /// Unlike NamedElement.Name, this name is a nested element with a text attribute, not a
        /// plain attribute.
        /// </summary>
        [ConfigurationProperty("name")]
        public TextElement Name
        {
            get
            {
                return (TextElement)base["name"];
            }
        }
    }

    /// <summary>
    /// A reading key that a keystroke layout can type.
    /// </summary>
    public class SendKeyDescriptor : NamedElement
    {
    }

    /// <summary>
    /// A key text for SendKeys, such as {ENTER}.
    /// </summary>
    public class SendKeyButton : NamedElement
    {
    }

    public class SendKeyLayout : DescribedElement
    {
        public SendKeyLayout()
        {
        }
        public SendKeyLayout(string key, string description) : base(key, description)
        {
        }
        [ConfigurationProperty("keys")]
        public ElementCollection<SendKeyKeyElement> Keys
        {
            get
            {
                return (ElementCollection<SendKeyKeyElement>)base["keys"];
            }
        }
    }

    /// <summary>
    /// Type 1: Value is a descriptor key (the reading's value for it); type 2: a button's key text.
    /// </summary>
    public class SendKeyKeyElement : KeyElement
    {
        public SendKeyKeyElement()
        {
        }
        /// <summary>
        /// Type and Value have only getters, so this constructor writes them through the base
        /// indexer under the names their attributes declare.
        /// </summary>
        public SendKeyKeyElement(string key, int type, string value)
        {
            this.Key = key;
            base["type"] = type;
            base["value"] = value;
        }
        [ConfigurationProperty("type")]
        public int Type
        {
            get
            {
                return (int)base["type"];
            }
        }
        [ConfigurationProperty("value")]
        public string Value
        {
            get
            {
                return (string)base["value"];
            }
        }
    }

    /// <summary>
    /// A reading key that a protocol column can show.
    /// </summary>
    public class ProtocolDescriptor : NamedElement
    {
    }

    /// <summary>
    /// Adds no members; it is a named subclass of the generic collection and serves as the type of
    /// ProtocolSection.Descriptors.
    /// </summary>
    public class ProtocolDescriptorCollection : ElementCollection<ProtocolDescriptor>
    {
    }

    public class ProtocolLayout : DescribedElement
    {
        public ProtocolLayout()
        {
        }
        public ProtocolLayout(string key, string description) : base(key, description)
        {
        }
        [ConfigurationProperty("columns")]
        public ElementCollection<ProtocolColumnElement> Columns
        {
            get
            {
                return (ElementCollection<ProtocolColumnElement>)base["columns"];
            }
        }
    }

    /// <summary>
    /// A column of a protocol layout; Value is the descriptor key.
    /// </summary>
    public class ProtocolColumnElement : KeyElement
    {
        public ProtocolColumnElement()
        {
        }
        /// <summary>
        /// As in SendKeyKeyElement, value has no public setter, so it is written through the base
        /// indexer here.
        /// </summary>
        public ProtocolColumnElement(string key, string value)
        {
            this.Key = key;
            base["value"] = value;
        }
        [ConfigurationProperty("value")]
        public string Value
        {
            get
            {
                return (string)base["value"];
            }
        }
    }
}
