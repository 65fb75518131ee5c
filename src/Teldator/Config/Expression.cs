/*
 * Evaluates a formula string in one variable x with Mathos.Parser, with per-integer overrides.
 * Evaluate first returns any override for (int)x. Otherwise it tokenizes the expression once,
 * caches the parser and tokens, and parses the cached tokens with x bound.
 */
namespace Teldator.Config
{
    using System.Collections.Generic;
    using Mathos.Parser;
    using Newtonsoft.Json;
    using UnityEngine;

    [System.Serializable]
    [JsonObject(MemberSerialization.OptIn)]
    public class Expression
    {
        [JsonProperty]
        [SerializeField]
        private string expression;

        [JsonProperty]
        [SerializeField]
        private Dictionary<int, double> overrides = new Dictionary<int, double>();

        private System.Collections.ObjectModel.ReadOnlyCollection<string> _tokens;
        private MathParser _parser;

        public Expression(string expression)
        {
            this.expression = expression;
        }

        public double Evaluate(double x)
        {
            // The key is the truncated x, so 2.7 looks up override 2.
            if (this.overrides != null && this.overrides.ContainsKey((int) x))
            {
                return this.overrides[(int) x];
            }
            if (this._parser == null)
            {
                this._parser = new MathParser(true, true, false, null);
                this._tokens = this._parser.GetTokens(this.expression);
            }
            // Clearing first leaves only the current x in the variable table before each parse.
            this._parser.LocalVariables.Clear();
            this._parser.LocalVariables.Add("x", x);
            return this._parser.Parse(this._tokens);
        }
    }
}
