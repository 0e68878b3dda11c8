/*
 * Builds the stock set of code templates for three languages and hands it back as one dictionary
 * keyed by a language label. GetDefaultTemplates is the only entry point; it calls one private
 * builder per language, and each builder returns a fresh list of TemplateDefinition objects
 * written as string literals. The strings share a placeholder syntax: a number between dollar
 * signs, written once as number=FUNCTION(args) and elsewhere as the bare number, plus a pipe
 * character and, in some templates, $STATEMENT_SELECTION$. Nothing is cached or shared between
 * calls, so every caller gets its own new objects that it may change freely.
 */
using System;
using System.Collections.Generic;
using Telerik.JustCode.CodeTemplates.Options;
using Telerik.JustCode.CodeTemplates.Model;

namespace Telerik.JustCode.LegacySettingsConverter.LegacySettings
{
    /// <summary>
    /// Holds no state and has no instance members; all of its methods are static, so it is used
    /// only through GetDefaultTemplates. The template text it produces is the default data for the
    /// legacy settings converter, so editing a literal here changes what a caller receives as
    /// defaults.
    /// </summary>
    internal class DefaultTemplateDefinitions
    {
        /// <summary>
        /// Returns a new dictionary with exactly three entries, keyed "C#", "VB.NET" and
        /// "JavaScript", each holding the list from the matching private builder. The keys are
        /// plain literals, so any code that looks these lists up must use the same spelling and
        /// case. Because the builders run on every call, two calls return unrelated dictionaries
        /// and lists: changing one result does not affect the other.
        /// </summary>
        public static SerializableDictionary<string, TemplateDefinitionList<TemplateDefinition>> GetDefaultTemplates()
        {
            // The collection initializer calls Add once per pair, in the order written, so the C#
            // builder runs first, then VB.NET, then JavaScript. A second entry with a key already
            // present would go through the dictionary's own Add rules, so keep the three labels
            // distinct.
            return new SerializableDictionary<string, TemplateDefinitionList<TemplateDefinition>>
                {
                    {"C#", GetDefaultCSCodeTemplates()},
                    {"VB.NET", GetDefaultVBCodeTemplates()},
                    {"JavaScript", GetDefaultJSCodeTemplates()}
                    
                };
        }

        /// <summary>
        /// Builds the 11 JavaScript templates. The first six take a TemplateAcronym (f, if, ifl, w,
        /// fn, dw) and none of them contains $STATEMENT_SELECTION$. The last five take no acronym
        /// and each contains $STATEMENT_SELECTION$: a bare block, if, if/else, while, and
        /// try/catch. Unlike the C# list, the first if and the ifl template call SELECT_VARIABLE()
        /// with an empty argument list.
        /// </summary>
        private static TemplateDefinitionList<TemplateDefinition> GetDefaultJSCodeTemplates()
        {
            // Lines are joined with Environment.NewLine, so the line breaks in each template
            // follow the platform the code runs on rather than a fixed "\n". Body lines carry no
            // indentation in the string. In the f template, $2=SUGGEST_INDEX_NAME()$ is defined
            // once and then repeated twice as $2$, in the condition and the increment, so all
            // three places share one value. The dw template has no pipe character at all.
            return new TemplateDefinitionList<TemplateDefinition>
            {
                new TemplateDefinition(
                    "for (var $2=SUGGEST_INDEX_NAME()$ = 0; $2$ < $1=SELECT_VARIABLE()$; $2$++)" + Environment.NewLine + "{" + Environment.NewLine + "|" + Environment.NewLine + "}", new TemplateAcronym("f"))
                 ,
                new TemplateDefinition(
                    "if ($1=SELECT_VARIABLE()$)" + Environment.NewLine + "{" + Environment.NewLine + "|" + Environment.NewLine + "}", new TemplateAcronym("if"))
                 ,
                new TemplateDefinition(
                    "if ($1=SELECT_VARIABLE()$)" + Environment.NewLine + "{" + Environment.NewLine + "|" + Environment.NewLine + "}" + Environment.NewLine + "else" + Environment.NewLine + "{" + Environment.NewLine + "}", new TemplateAcronym("ifl"))
                 ,
                new TemplateDefinition(
                    "while ($1=SELECT_VARIABLE()$)" + Environment.NewLine + "{" + Environment.NewLine + "|" + Environment.NewLine + "}", new TemplateAcronym("w"))
                 ,
                new TemplateDefinition(
                    "function $1$ ()" + Environment.NewLine + "{" + Environment.NewLine + "|" + Environment.NewLine + "}", new TemplateAcronym("fn"))
                 ,
                new TemplateDefinition(
                    "document.write($1$);", new TemplateAcronym("dw"))
                 ,
                new TemplateDefinition(
                    "{" + Environment.NewLine + "$STATEMENT_SELECTION$|" + Environment.NewLine + "}"),
                new TemplateDefinition(
                    "if ($1=SELECT_VARIABLE()$)" + Environment.NewLine + "{" + Environment.NewLine + "$STATEMENT_SELECTION$|" + Environment.NewLine + "}"),
                new TemplateDefinition(
                    "if ($1=SELECT_VARIABLE(bool)$)" + Environment.NewLine + "{" + Environment.NewLine + "$STATEMENT_SELECTION$|" + Environment.NewLine + "}" + Environment.NewLine + "else" + Environment.NewLine + "{" + Environment.NewLine + "}"),
                new TemplateDefinition(
                    "while ($1=SELECT_VARIABLE(bool)$)" + Environment.NewLine + "{" + Environment.NewLine + "$STATEMENT_SELECTION$|" + Environment.NewLine + "}"),
                new TemplateDefinition(
                    "try" + Environment.NewLine + "{" + Environment.NewLine + "$STATEMENT_SELECTION$|" + Environment.NewLine + "}" + Environment.NewLine + "catch(err)" + Environment.NewLine + "{" + Environment.NewLine + "}")                    
             }; 
        }

        /// <summary>
        /// Builds the 28 C# templates. The first 18 take an acronym: fe, fl, fc, f, cw, if, ifl,
        /// ifna, w, dlw, tx, cm, a, p, c, s, e and i, and none of them contains
        /// $STATEMENT_SELECTION$. The remaining 10 take no acronym and each wraps
        /// $STATEMENT_SELECTION$: a block, try/catch, try/catch/finally, try/finally, if, if/else,
        /// while, do/while, using and namespace. Each acronym appears once in this list, and the
        /// same labels are reused in the VB.NET list.
        /// </summary>
        private static TemplateDefinitionList<TemplateDefinition> GetDefaultCSCodeTemplates()
        {
            // A placeholder may be used before its defining occurrence. In fe,
            // $3=GET_ELEMENT_TYPE($1$)$ and $2=SUGGEST_ELEMENT_NAME($1$)$ both take $1$ as an
            // argument, but $1=SELECT_VARIABLE(...)$ appears later in the text. So the numbers,
            // not their order in the string, link the parts. The SELECT_VARIABLE argument lists
            // differ by template: [] plus collection type names for fe, only [] for fl (which
            // reads .Length), list types for fc (which reads .Count), int and uint for f, and bool
            // for the conditions. The pipe sits at different spots: inside return|; for ifna, and
            // inside the finally block for try/finally. The a, p and cm templates have no pipe.
            return new TemplateDefinitionList<TemplateDefinition>
            {
                new TemplateDefinition(
                    "foreach ($3=GET_ELEMENT_TYPE($1$)$ $2=SUGGEST_ELEMENT_NAME($1$)$ in $1=SELECT_VARIABLE([],System.Collections.ArrayList,System.Collections.IList,System.Collections.IDictionary,System.Collections.Generic.List,System.Collections.Generic.IList,System.Collections.Generic.IDictionary,System.Collections.IEnumerable,System.Collections.Generic.IEnumerable)$) {" + Environment.NewLine + "|" + Environment.NewLine + "}", new TemplateAcronym("fe"))
                 ,
                new TemplateDefinition(
                    "for (int $2=SUGGEST_INDEX_NAME()$ = 0; $2$ < $1=SELECT_VARIABLE([])$.Length; $2$++)" + Environment.NewLine + "{" + Environment.NewLine + "$3=GET_ELEMENT_TYPE($1$)$ $4=SUGGEST_ELEMENT_NAME($1$)$ = $1$[$2$];" + Environment.NewLine + "|" + Environment.NewLine + "}", new TemplateAcronym("fl"))
                 ,
                new TemplateDefinition(
                    "for (int $2=SUGGEST_INDEX_NAME()$ = 0; $2$ < $1=SELECT_VARIABLE(System.Collections.ArrayList,System.Collections.IList,System.Collections.Generic.List,System.Collections.Generic.IList)$.Count; $2$++)" + Environment.NewLine + "{" + Environment.NewLine + "$3=GET_ELEMENT_TYPE($1$)$ $4=SUGGEST_ELEMENT_NAME($1$)$ = $1$[$2$];" + Environment.NewLine + "|" + Environment.NewLine + "}", new TemplateAcronym("fc"))
                 ,
                new TemplateDefinition(
                    "for (int $2=SUGGEST_INDEX_NAME()$ = 0; $2$ < $1=SELECT_VARIABLE(int,uint)$; $2$++)" + Environment.NewLine + "{" + Environment.NewLine + "|" + Environment.NewLine + "}" + Environment.NewLine, new TemplateAcronym("f"))
                 ,
                new TemplateDefinition(
                    "Console.WriteLine($1=SELECT_VARIABLE()$);|", new TemplateAcronym("cw"))
                 ,
                new TemplateDefinition(
                    "if ($1=SELECT_VARIABLE(bool)$)" + Environment.NewLine + "{" + Environment.NewLine + "|" + Environment.NewLine + "}", new TemplateAcronym("if"))
                 ,
                new TemplateDefinition(
                    "if ($1=SELECT_VARIABLE(bool)$)" + Environment.NewLine + "{" + Environment.NewLine + "|" + Environment.NewLine + "}" + Environment.NewLine + "else" + Environment.NewLine + "{" + Environment.NewLine + "}", new TemplateAcronym("ifl"))
                 ,
                new TemplateDefinition(
                    "if($1=SELECT_VARIABLE()$ == null)" + Environment.NewLine + "{" + Environment.NewLine + "return|;" + Environment.NewLine + "}", new TemplateAcronym("ifna"))
                 ,
                new TemplateDefinition(
                    "while ($1=SELECT_VARIABLE(bool)$)" + Environment.NewLine + "{" + Environment.NewLine + "|" + Environment.NewLine + "}", new TemplateAcronym("w"))
                 ,
                new TemplateDefinition(
                    "do" + Environment.NewLine + "{" + Environment.NewLine + "|" + Environment.NewLine + "} while ($1=SELECT_VARIABLE(bool)$);", new TemplateAcronym("dlw"))
                 ,
                new TemplateDefinition(
                    "try" + Environment.NewLine + "{" + Environment.NewLine + "|" + Environment.NewLine + "}" + Environment.NewLine + "catch (Exception $1=SUGGEST_EXCEPTION_NAME()$)" + Environment.NewLine + "{" + Environment.NewLine + "}", new TemplateAcronym("tx"))
                 ,
                 new TemplateDefinition(
                    "var $2=SUGGEST_FRIENDLY_NAME($1$, mock)$ = Mock.Create<$1$>();", new TemplateAcronym("cm"))
                 ,
                new TemplateDefinition(
                    "public $1$ $2$ { get; set; }", new TemplateAcronym("a"))
                 ,
                new TemplateDefinition(
                    "public $1$ $2$" + Environment.NewLine + "{" + Environment.NewLine + "get" + Environment.NewLine + "{" + Environment.NewLine + "return $3=SELECT_VARIABLE($1$)$;" + Environment.NewLine + "}" + Environment.NewLine + "set" + Environment.NewLine + "{" + Environment.NewLine + "$3$ = value;" + Environment.NewLine + "}" + Environment.NewLine + "}", new TemplateAcronym("p"))
                 ,
                new TemplateDefinition(
                    "class $1$" + Environment.NewLine + "{" + Environment.NewLine + "|" + Environment.NewLine + "}", new TemplateAcronym("c"))
                 ,
                new TemplateDefinition(
                    "struct $1$" + Environment.NewLine + "{" + Environment.NewLine + "|" + Environment.NewLine + "}", new TemplateAcronym("s"))
                 ,
                new TemplateDefinition(
                    "enum $1$" + Environment.NewLine + "{" + Environment.NewLine + "|" + Environment.NewLine + "}", new TemplateAcronym("e"))
                 ,
                new TemplateDefinition(
                    "interface $1$" + Environment.NewLine + "{" + Environment.NewLine + "|" + Environment.NewLine + "}", new TemplateAcronym("i"))
                 ,
                new TemplateDefinition(
                    "{" + Environment.NewLine + "$STATEMENT_SELECTION$|" + Environment.NewLine + "}"),
                new TemplateDefinition(
                    "try" + Environment.NewLine + "{" + Environment.NewLine + "$STATEMENT_SELECTION$|" + Environment.NewLine + "}" + Environment.NewLine + "catch (Exception $1=SUGGEST_EXCEPTION_NAME()$)" + Environment.NewLine + "{" + Environment.NewLine + "}"),

                new TemplateDefinition(
                    "try" + Environment.NewLine + "{" + Environment.NewLine + "$STATEMENT_SELECTION$|" + Environment.NewLine + "}" + Environment.NewLine + "catch (Exception $1=SUGGEST_EXCEPTION_NAME()$)" + Environment.NewLine + "{" + Environment.NewLine + "}" + Environment.NewLine + "finally" + Environment.NewLine + "{" + Environment.NewLine + "}"),
                new TemplateDefinition(
                    "try" + Environment.NewLine + "{" + Environment.NewLine + "$STATEMENT_SELECTION$" + Environment.NewLine + "}" + Environment.NewLine + "finally" + Environment.NewLine + "{" + Environment.NewLine + "|" + Environment.NewLine + "}"),
                new TemplateDefinition(
                    "if ($1=SELECT_VARIABLE(bool)$)" + Environment.NewLine + "{" + Environment.NewLine + "$STATEMENT_SELECTION$|" + Environment.NewLine + "}"),
                new TemplateDefinition(
                    "if ($1=SELECT_VARIABLE(bool)$)" + Environment.NewLine + "{" + Environment.NewLine + "$STATEMENT_SELECTION$|" + Environment.NewLine + "}" + Environment.NewLine + "else" + Environment.NewLine + "{" + Environment.NewLine + "}"),
                new TemplateDefinition(
                    "while ($1=SELECT_VARIABLE(bool)$)" + Environment.NewLine + "{" + Environment.NewLine + "$STATEMENT_SELECTION$|" + Environment.NewLine + "}"),
                new TemplateDefinition(
                    "do" + Environment.NewLine + "{" + Environment.NewLine + "$STATEMENT_SELECTION$|" + Environment.NewLine + "} while ($1=SELECT_VARIABLE(bool)$);"),
                new TemplateDefinition(
                    "using ($1$)" + Environment.NewLine + "{" + Environment.NewLine + "$STATEMENT_SELECTION$|" + Environment.NewLine + "}"),
                new TemplateDefinition(
                    "namespace $1$" + Environment.NewLine + "{" + Environment.NewLine + "$STATEMENT_SELECTION$|" + Environment.NewLine + "}")                    
             }; 
        }

        /// <summary>
        /// Builds the 26 VB.NET templates. The first 17 take an acronym: fe, fl, fc, f, cw, if,
        /// ifl, ifna, w, dlw, tx, c, s, e, a, p and i. Unlike the C# list, there is no cm template
        /// and the class, structure and enum entries come before the property ones. The remaining 9
        /// take no acronym and each wraps $STATEMENT_SELECTION$. There is no bare-block template
        /// here, so the list has one fewer selection template than C#.
        /// </summary>
        private static TemplateDefinitionList<TemplateDefinition> GetDefaultVBCodeTemplates()
        {
            // The structure keywords come from VB, not braces, so each body line sits between an
            // opening line and its closing keyword, such as Next, End If or End Try. The fe type
            // list is the C# one without the two IEnumerable types, and f also allows short. The
            // tx string has "Try " with a trailing space and two NewLines in a row before End Try,
            // so the generated text keeps that spacing. The ifna template contains no pipe, and p
            // repeats $3$ in both the getter and the setter, as in C#.
            return new TemplateDefinitionList<TemplateDefinition>
            {
                new TemplateDefinition(
                    "For Each $2=SUGGEST_ELEMENT_NAME($1$)$ As $3=GET_ELEMENT_TYPE($1$)$ In $1=SELECT_VARIABLE([],System.Collections.ArrayList,System.Collections.IList,System.Collections.IDictionary,System.Collections.Generic.List,System.Collections.Generic.IList,System.Collections.Generic.IDictionary)$" + Environment.NewLine + "|" + Environment.NewLine + "Next", new TemplateAcronym("fe"))
                 ,
                new TemplateDefinition(
                    "For $2=SUGGEST_INDEX_NAME()$ = 0 To $1=SELECT_VARIABLE([])$.Length" + Environment.NewLine + "|" + Environment.NewLine + "Next", new TemplateAcronym("fl"))
                 ,
                new TemplateDefinition(
                    "For $2=SUGGEST_INDEX_NAME()$ = 0 To $1=SELECT_VARIABLE(System.Collections.ArrayList,System.Collections.IList,System.Collections.Generic.List,System.Collections.Generic.IList)$.Count" + Environment.NewLine + "|" + Environment.NewLine + "Next", new TemplateAcronym("fc"))
                 ,
                new TemplateDefinition(
                    "For $2=SUGGEST_INDEX_NAME()$ = 0 To $1=SELECT_VARIABLE(int,uint,short)$" + Environment.NewLine + "|" + Environment.NewLine + "Next", new TemplateAcronym("f"))
                 ,
                new TemplateDefinition(
                    "Console.WriteLine($1=SELECT_VARIABLE()$)", new TemplateAcronym("cw"))
                 ,
                new TemplateDefinition(
                    "If $1=SELECT_VARIABLE(bool)$ Then" + Environment.NewLine + "|" + Environment.NewLine + "End If", new TemplateAcronym("if"))
                 ,
                new TemplateDefinition(
                    "If $1=SELECT_VARIABLE(bool)$ Then" + Environment.NewLine + "|" + Environment.NewLine + "Else" + Environment.NewLine + "End If", new TemplateAcronym("ifl"))
                 ,
                new TemplateDefinition(
                    "If $1=SELECT_VARIABLE()$ Is Nothing Then" + Environment.NewLine + "Return" + Environment.NewLine + "End If", new TemplateAcronym("ifna"))
                 ,
                new TemplateDefinition(
                    "While $1=SELECT_VARIABLE(bool)$" + Environment.NewLine + "|" + Environment.NewLine + "End While", new TemplateAcronym("w"))
                 ,
                new TemplateDefinition(
                    "Do" + Environment.NewLine + "|" + Environment.NewLine + "Loop While $1=SELECT_VARIABLE(bool)$", new TemplateAcronym("dlw"))
                 ,
                new TemplateDefinition(
                    "Try " + Environment.NewLine + "|" + Environment.NewLine + "Catch $1=SUGGEST_EXCEPTION_NAME()$ As Exception" + Environment.NewLine + Environment.NewLine + "End Try", new TemplateAcronym("tx"))
                 ,
                new TemplateDefinition(
                    "Class $1$" + Environment.NewLine + "|" + Environment.NewLine + "End Class", new TemplateAcronym("c"))
                 ,
                new TemplateDefinition(
                    "Structure $1$" + Environment.NewLine + "|" + Environment.NewLine + "End Structure", new TemplateAcronym("s"))
                 ,
                new TemplateDefinition(
                    "Enum $1$" + Environment.NewLine + "|" + Environment.NewLine + "End Enum", new TemplateAcronym("e"))
                 ,
                new TemplateDefinition(
                    "Public Property $2$() As $1$", new TemplateAcronym("a"))
                 ,
                new TemplateDefinition(
                    "Public Property $2$() As $1$" + Environment.NewLine + "Get" + Environment.NewLine + "Return $3=SELECT_VARIABLE($1$)$" + Environment.NewLine + "End Get" + Environment.NewLine + "Set" + Environment.NewLine + "$3$ = Value" + Environment.NewLine + "End Set" + Environment.NewLine + "End Property", new TemplateAcronym("p"))
                 ,
                new TemplateDefinition(
                    "Interface $1$" + Environment.NewLine + "|" + Environment.NewLine + "End Interface", new TemplateAcronym("i"))
                 ,
                new TemplateDefinition(
                    "Try" + Environment.NewLine + "$STATEMENT_SELECTION$|" + Environment.NewLine + "Catch $1=SUGGEST_EXCEPTION_NAME()$ As Exception" + Environment.NewLine + "End Try"),
                new TemplateDefinition(
                    "Try" + Environment.NewLine + "$STATEMENT_SELECTION$|" + Environment.NewLine + "Catch $1=SUGGEST_EXCEPTION_NAME()$ As Exception" + Environment.NewLine + "Finally" + Environment.NewLine + "End Try"),
                new TemplateDefinition(
                    "Try" + Environment.NewLine + "$STATEMENT_SELECTION$|" + Environment.NewLine + "Finally" + Environment.NewLine + "End Try"),
                new TemplateDefinition(
                    "If $1=SELECT_VARIABLE(bool)$" + Environment.NewLine + "$STATEMENT_SELECTION$|" + Environment.NewLine + "End If"),
                new TemplateDefinition(
                    "If $1=SELECT_VARIABLE(bool)$" + Environment.NewLine + "$STATEMENT_SELECTION$|" + Environment.NewLine + "Else" + Environment.NewLine + "End If"),
                new TemplateDefinition(
                    "While $1=SELECT_VARIABLE(bool)$" + Environment.NewLine + "$STATEMENT_SELECTION$|" + Environment.NewLine + "End While"),
                new TemplateDefinition(
                    "Do" + Environment.NewLine + "$STATEMENT_SELECTION$|" + Environment.NewLine + "Loop While $1=SELECT_VARIABLE(bool)$"),
                new TemplateDefinition(
                    "Using $1$" + Environment.NewLine + "$STATEMENT_SELECTION$|" + Environment.NewLine + "End Using"),
                new TemplateDefinition(
                    "Namespace $1$" + Environment.NewLine + "$STATEMENT_SELECTION$|" + Environment.NewLine + "End Namespace")                    
             }; 
        }
    }
}
