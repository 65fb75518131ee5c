// Mathos.Parser replacement: a small expression parser (numbers, variables, + - * / % ^, parentheses, functions).
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;

namespace Mathos.Parser
{
    /// <summary>
    /// Evaluates expressions such as "x^2*10+100". '^' is power (right-associative) and binds tighter
    /// than unary minus, which binds tighter than * / %, then + -. Names are variables from
    /// LocalVariables or functions called with arguments in parentheses. Errors throw
    /// ArithmeticException.
    /// </summary>
    public class MathParser
    {
        private readonly CultureInfo _culture;
        private readonly bool _operators;
        private readonly Dictionary<string, Func<double[], double>> _functions = new Dictionary<string, Func<double[], double>>();

        public MathParser(bool loadPreDefinedFunctions = true, bool loadPreDefinedOperators = true, bool loadPreDefinedVariables = true, CultureInfo cultureInfo = null)
        {
            _culture = cultureInfo ?? CultureInfo.InvariantCulture;
            _operators = loadPreDefinedOperators;
            LocalVariables = new Dictionary<string, double>();
            // Only pi and e are predefined here. Mathos.Parser predefines further constants, such
            // as phi.
            if (loadPreDefinedVariables)
            {
                LocalVariables.Add("pi", Math.PI);
                LocalVariables.Add("e", Math.E);
            }
            // This is a smaller set than Mathos.Parser loads, which includes functions such as
            // sinh, cosh, root and rem that are missing here and throw "Unknown function".
            if (loadPreDefinedFunctions)
            {
                _functions.Add("abs", a => Math.Abs(a[0]));
                _functions.Add("sqrt", a => Math.Sqrt(a[0]));
                _functions.Add("pow", a => Math.Pow(a[0], a[1]));
                _functions.Add("exp", a => Math.Exp(a[0]));
                _functions.Add("ln", a => Math.Log(a[0]));
                _functions.Add("log", a => a.Length > 1 ? Math.Log(a[0], a[1]) : Math.Log(a[0]));
                _functions.Add("floor", a => Math.Floor(a[0]));
                _functions.Add("ceil", a => Math.Ceiling(a[0]));
                _functions.Add("round", a => Math.Round(a[0], a.Length > 1 ? (int)a[1] : 0, MidpointRounding.AwayFromZero));
                _functions.Add("min", a => a.Min());
                _functions.Add("max", a => a.Max());
                _functions.Add("sin", a => Math.Sin(a[0]));
                _functions.Add("cos", a => Math.Cos(a[0]));
                _functions.Add("tan", a => Math.Tan(a[0]));
            }
        }

        public Dictionary<string, double> LocalVariables { get; set; }

        /// <summary>Splits an expression into numbers, names, operators, parentheses and commas.</summary>
        public ReadOnlyCollection<string> GetTokens(string mathExpression)
        {
            var tokens = new List<string>();
            string separator = _culture.NumberFormat.NumberDecimalSeparator;
            int i = 0;
            while (i < mathExpression.Length)
            {
                char c = mathExpression[i];
                int start = i;
                if (char.IsWhiteSpace(c))
                {
                    i++;
                    continue;
                }
                if (char.IsDigit(c) || string.CompareOrdinal(mathExpression, i, separator, 0, separator.Length) == 0)
                {
                    while (i < mathExpression.Length && (char.IsDigit(mathExpression[i]) || string.CompareOrdinal(mathExpression, i, separator, 0, separator.Length) == 0))
                    {
                        i += char.IsDigit(mathExpression[i]) ? 1 : separator.Length;
                    }
                    if (i < mathExpression.Length && (mathExpression[i] == 'e' || mathExpression[i] == 'E') && i + 1 < mathExpression.Length
                        && (char.IsDigit(mathExpression[i + 1]) || ((mathExpression[i + 1] == '-' || mathExpression[i + 1] == '+') && i + 2 < mathExpression.Length && char.IsDigit(mathExpression[i + 2]))))
                    {
                        i += 2;
                        while (i < mathExpression.Length && char.IsDigit(mathExpression[i]))
                        {
                            i++;
                        }
                    }
                }
                else if (char.IsLetter(c) || c == '_')
                {
                    while (i < mathExpression.Length && (char.IsLetterOrDigit(mathExpression[i]) || mathExpression[i] == '_'))
                    {
                        i++;
                    }
                }
                else if ("+-*/%^(),".IndexOf(c) >= 0)
                {
                    i++;
                }
                else
                {
                    throw new ArithmeticException("Unexpected character '" + c + "' at position " + i + " in \"" + mathExpression + "\"");
                }
                tokens.Add(mathExpression.Substring(start, i - start));
            }
            return tokens.AsReadOnly();
        }

        /// <summary>Evaluates tokens from GetTokens with the current LocalVariables.</summary>
        public double Parse(ReadOnlyCollection<string> tokens)
        {
            int position = 0;
            double value = parseSum(tokens, ref position);
            if (position != tokens.Count)
            {
                throw new ArithmeticException("Unexpected '" + tokens[position] + "' in \"" + string.Join(" ", tokens) + "\"");
            }
            return value;
        }

        private double parseSum(IList<string> tokens, ref int position)
        {
            double value = parseProduct(tokens, ref position);
            while (isOperator(tokens, position, "+") || isOperator(tokens, position, "-"))
            {
                string op = tokens[position++];
                double right = parseProduct(tokens, ref position);
                value = op == "+" ? value + right : value - right;
            }
            return value;
        }

        private double parseProduct(IList<string> tokens, ref int position)
        {
            double value = parseUnary(tokens, ref position);
            while (isOperator(tokens, position, "*") || isOperator(tokens, position, "/") || isOperator(tokens, position, "%"))
            {
                string op = tokens[position++];
                double right = parseUnary(tokens, ref position);
                value = op == "*" ? value * right : op == "/" ? value / right : value % right;
            }
            return value;
        }

        private double parseUnary(IList<string> tokens, ref int position)
        {
            if (isOperator(tokens, position, "-"))
            {
                position++;
                return -parseUnary(tokens, ref position);
            }
            if (isOperator(tokens, position, "+"))
            {
                position++;
                return parseUnary(tokens, ref position);
            }
            return parsePower(tokens, ref position);
        }

        private double parsePower(IList<string> tokens, ref int position)
        {
            double value = parseAtom(tokens, ref position);
            if (isOperator(tokens, position, "^"))
            {
                position++;
                value = Math.Pow(value, parseUnary(tokens, ref position));
            }
            return value;
        }

        private double parseAtom(IList<string> tokens, ref int position)
        {
            if (position >= tokens.Count)
            {
                throw new ArithmeticException("The expression ends where a value is expected");
            }
            string token = tokens[position++];
            double number;
            if (token == "(")
            {
                double value = parseSum(tokens, ref position);
                expect(tokens, ref position, ")");
                return value;
            }
            if (char.IsDigit(token[0]) || !char.IsLetter(token[0]) && token[0] != '_')
            {
                if (!double.TryParse(token, NumberStyles.Float, _culture, out number))
                {
                    throw new ArithmeticException("Unexpected '" + token + "' where a value is expected");
                }
                return number;
            }
            if (position < tokens.Count && tokens[position] == "(")
            {
                Func<double[], double> function;
                if (!_functions.TryGetValue(token.ToLowerInvariant(), out function))
                {
                    throw new ArithmeticException("Unknown function " + token);
                }
                position++;
                var arguments = new List<double>();
                if (position < tokens.Count && tokens[position] != ")")
                {
                    arguments.Add(parseSum(tokens, ref position));
                    while (position < tokens.Count && tokens[position] == ",")
                    {
                        position++;
                        arguments.Add(parseSum(tokens, ref position));
                    }
                }
                expect(tokens, ref position, ")");
                try
                {
                    return function(arguments.ToArray());
                }
                catch (IndexOutOfRangeException)
                {
                    throw new ArithmeticException("Too few arguments for " + token);
                }
                catch (InvalidOperationException)
                {
                    throw new ArithmeticException("Too few arguments for " + token);
                }
            }
            if (!LocalVariables.TryGetValue(token, out number))
            {
                throw new ArithmeticException("Unknown variable " + token);
            }
            return number;
        }

        private bool isOperator(IList<string> tokens, int position, string op)
        {
            if (position >= tokens.Count || tokens[position] != op)
            {
                return false;
            }
            if (!_operators)
            {
                throw new ArithmeticException("Operator " + op + " is not loaded");
            }
            return true;
        }

        private static void expect(IList<string> tokens, ref int position, string token)
        {
            if (position >= tokens.Count || tokens[position] != token)
            {
                throw new ArithmeticException("Expected '" + token + "'");
            }
            position++;
        }
    }
}
