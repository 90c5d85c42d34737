using System;

namespace PelroVo {
    /// <summary>
    /// Marks a balance field that the configuration sets under Key: [CardBalanceField(FieldType.Forge, "KEY", Option.Delta, -1)].
    /// A list field reads one key per index, Key followed by the index plus Offset.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class CardBalanceField : Attribute {
        public readonly FieldType Type;
        public readonly string Key;
        private readonly object[] options;

        /// <param name="options">Pairs of an Option and its value.</param>
        public CardBalanceField(FieldType type, string key, params object[] options) {
            Type = type;
            Key = key;
            this.options = options;
        }

        /// <summary>The value given for option, or defaultValue when the attribute does not name it.</summary>
        public object GetOption(Option option, object defaultValue) {
            for (int i = 0; i + 1 < options.Length; i += 2) {
                if ((Option)options[i] == option) {
                    return options[i + 1];
                }
            }
            return defaultValue;
        }
    }
}
