/*
 * Supplies the built-in code snippets and new-file templates for C#, JavaScript, VB.NET, HTML, CSS
 * and LESS, and matches a given template definition back to one of those built-ins. Two private
 * iterators describe every default as a fresh object. The public properties run each iterator once
 * and keep the result in a static list, so later reads hand out the same instances.
 * FindDefaultTemplateDefinition searches those cached lists with EqualsAllMembers. For structure
 * version 0 it also compares file text after RemoveNewFileConstantFromText strips the $NEW_FILE$
 * marker. The only shared state is the two cached lists, which are filled on first read.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Telerik.JustCode.CodeTemplates.Options
{
    /// <summary>
    /// Static holder: nothing is instantiated, and all template data lives in the two lazily filled
    /// lists below.
    /// </summary>
    internal static class DefaultTemplateDefinitions
    {
        /// <summary>
        /// Exposed for callers. FindDefaultTemplateDefinition receives its version as a parameter
        /// rather than reading this field, so changing this value does not change how that method
        /// matches.
        /// </summary>
        public static int CurrentTemplateStructureVersion = 1;

        /// <summary>
        /// Cache for the code templates. It is null until AllDefaultCodeTemplates is first read,
        /// and after that it holds the built list; nothing here resets it.
        /// </summary>
        private static IList<TemplateDefinition> allDefaultCodeTemplates = null;
        /// <summary>
        /// Cache for the file templates, filled by AllDefaultFileTemplates on its first read in the
        /// same way as the code template cache.
        /// </summary>
        private static IList<FileTemplateDefinition> allDefaultFileTemplates = null;

        /// <summary>
        /// After the first read, every read returns the same list object. Object identity and any
        /// state held on the TemplateDefinition instances therefore carry over between calls.
        /// </summary>
        public static IEnumerable<TemplateDefinition> AllDefaultCodeTemplates
        {
            get
            {
                // On the first read the field is null and the list is built; later reads go
                // straight to the return.
                if (allDefaultCodeTemplates == null)
                {
                    // Copying into a List forces the yield-based iterator to run to completion
                    // now. Returning the iterator itself would rebuild every TemplateDefinition,
                    // with new object identities, on each enumeration.
                    allDefaultCodeTemplates = new List<TemplateDefinition>(GetDefaultCodeTemplates());
                }

                return allDefaultCodeTemplates;
            }
        }

        /// <summary>
        /// File-template counterpart of AllDefaultCodeTemplates, built the same lazy way from
        /// GetDefaultFileTemplates.
        /// </summary>
        public static IEnumerable<FileTemplateDefinition> AllDefaultFileTemplates
        {
            get
            {
                if (allDefaultFileTemplates == null)
                {
                    // Same materialization as for code templates: one full pass over the iterator,
                    // after which the list is reused.
                    allDefaultFileTemplates = new List<FileTemplateDefinition>(GetDefaultFileTemplates());
                }

                return allDefaultFileTemplates;
            }
        }

        /// <summary>
        /// Name of the constant that marks the position of the new merged file in the template text
        /// To force the plugin to treat a code template as a file template, put the new file constant
        /// in the beginning. Then the text will be surrounded by Text and File languages
        /// </summary>
        private const string NewFileTemplateTextConstant = "$NEW_FILE$";

        #region Getting the templates

        /// <summary>
        /// Yields the default code templates in a fixed order: C# inserts and surrounds, then
        /// JavaScript, VB.NET, HTML, CSS and LESS. Each TemplateDefinition gets the text, an
        /// acronym (null for every Surround template), a Guid literal, a description, the template
        /// type, an optional priority and one or more TemplateScope values. Each scope pairs a
        /// language name with a TemplateScopes flag set. In the texts, $n=FUNC(args)$ declares
        /// placeholder n with a function and a bare $n$ reuses it. $STATEMENT_SELECTION$ appears
        /// only in Surround templates.
        /// </summary>
        private static IEnumerable<TemplateDefinition> GetDefaultCodeTemplates()
        {
            // Statements
            yield return new TemplateDefinition(
                "foreach ($3=GET_ELEMENT_TYPE($1$)$ $2=SUGGEST_ELEMENT_NAME($1$)$ in $1=SELECT_VARIABLE([],System.Collections.ArrayList,System.Collections.IList,System.Collections.IDictionary,System.Collections.Generic.List,System.Collections.Generic.IList,System.Collections.Generic.IDictionary,System.Collections.IEnumerable,System.Collections.Generic.IEnumerable)$) {" + Environment.NewLine + "|" + Environment.NewLine + "}",
                new TemplateAcronym("fe"),
                Guid.Parse("{5CAE3D59-24B2-4E2C-B4F0-8F476828B516}"),
                "Insert 'foreach' loop. Choose from collection variables within current scope",
                TemplateTypes.Insert,
                new TemplateScope("C#", TemplateScopes.TypeMember));

            // Array loop. The SELECT_VARIABLE argument list for placeholder 1 holds only [], and
            // its .Length bounds the loop. Placeholders 3 and 4 take $1$ as an argument, and
            // placeholder 2 is reused in the header and in the indexer. As in the foreach template
            // above, an argument refers to a placeholder by number even when that placeholder's
            // declaration comes later in the text.
            yield return new TemplateDefinition(
                "for (int $2=SUGGEST_INDEX_NAME()$ = 0; $2$ < $1=SELECT_VARIABLE([])$.Length; $2$++)" + Environment.NewLine +
                "{" + Environment.NewLine +
                "$3=GET_ELEMENT_TYPE($1$)$ $4=SUGGEST_ELEMENT_NAME($1$)$ = $1$[$2$];" + Environment.NewLine +
                "|" + Environment.NewLine +
                "}",
                new TemplateAcronym("fl"),
                Guid.Parse("{3E163FE8-2D17-49F6-96D7-4948C65841F8}"),
                "Insert 'for' loop. Choose from array variables within current scope",
                TemplateTypes.Insert,
                new TemplateScope("C#", TemplateScopes.TypeMember));

            // Differs from the 'fl' array loop only in two ways. The SELECT_VARIABLE type list
            // names list types, and the loop is bounded by .Count instead of .Length. The body
            // line that assigns the indexed element is the same.
            yield return new TemplateDefinition(
                "for (int $2=SUGGEST_INDEX_NAME()$ = 0; $2$ < $1=SELECT_VARIABLE(System.Collections.ArrayList,System.Collections.IList,System.Collections.Generic.List,System.Collections.Generic.IList)$.Count; $2$++)" + Environment.NewLine +
                "{" + Environment.NewLine +
                "$3=GET_ELEMENT_TYPE($1$)$ $4=SUGGEST_ELEMENT_NAME($1$)$ = $1$[$2$];" + Environment.NewLine +
                "|" + Environment.NewLine +
                "}",
                new TemplateAcronym("fc"),
                Guid.Parse("{A463BA75-1A7F-461F-AD08-B40AA9856B36}"),
                "Insert 'for' loop. Choose from list variables within current scope",
                TemplateTypes.Insert,
                new TemplateScope("C#", TemplateScopes.TypeMember));

            // Counted loop. The bound is a variable picked through the int and uint type list,
            // and, unlike 'fl' and 'fc', no element variable is declared in the body.
            yield return new TemplateDefinition(
                "for (int $2=SUGGEST_INDEX_NAME()$ = 0; $2$ < $1=SELECT_VARIABLE(int,uint)$; $2$++)" + Environment.NewLine +
                "{" + Environment.NewLine +
                "|" + Environment.NewLine +
                "}",
                new TemplateAcronym("f"),
                Guid.Parse("{1BC67780-CAB0-4865-BDD7-61B2FC486988}"),
                "Insert 'for' loop. Choose loop iterations count from integer variables within current scope",
                TemplateTypes.Insert,
                new TemplateScope("C#", TemplateScopes.TypeMember));

            // Single-line text with no Environment.NewLine, so it is the same on every platform.
            // The '|' marker follows the semicolon.
            yield return new TemplateDefinition(
                "Console.WriteLine($1=SELECT_VARIABLE()$);|",
                new TemplateAcronym("cw"),
                Guid.Parse("{CE713E15-0AA2-4530-8708-993A8B124769}"),
                "Insert 'Console.WriteLine()' statement",
                TemplateTypes.Insert,
                new TemplateScope("C#", TemplateScopes.TypeMember));

            // The condition placeholder uses a bool-only type list. 'ifl' below repeats this text
            // and appends an else block.
            yield return new TemplateDefinition(
                "if ($1=SELECT_VARIABLE(bool)$)" + Environment.NewLine +
                "{" + Environment.NewLine +
                "|" + Environment.NewLine +
                "}",
                new TemplateAcronym("if"),
                Guid.Parse("{987B41F9-1954-44A5-ADF2-E67B0D99479D}"),
                "Insert 'if' construct",
                TemplateTypes.Insert,
                new TemplateScope("C#", TemplateScopes.TypeMember));

            // Same if text as 'if', plus an else block. The '|' marker stays in the if branch, so
            // the else body is left empty.
            yield return new TemplateDefinition(
                "if ($1=SELECT_VARIABLE(bool)$)" + Environment.NewLine +
                "{" + Environment.NewLine +
                "|" + Environment.NewLine +
                "}" + Environment.NewLine +
                "else" + Environment.NewLine +
                "{" + Environment.NewLine +
                "}",
                new TemplateAcronym("ifl"),
                Guid.Parse("{64F00F96-CB67-46EF-B244-212849C21968}"),
                "Insert 'if'-'else' construct",
                TemplateTypes.Insert,
                new TemplateScope("C#", TemplateScopes.TypeMember));

            // SELECT_VARIABLE has an empty argument list here, and the marker sits between
            // 'return' and the semicolon. Unlike the VB.NET 'ifna' template, no priority argument
            // is passed.
            yield return new TemplateDefinition(
                "if($1=SELECT_VARIABLE()$ == null)" + Environment.NewLine +
                "{" + Environment.NewLine +
                "return|;" + Environment.NewLine +
                "}",
                new TemplateAcronym("ifna"),
                Guid.Parse("{53FFEEDA-9C7C-4CA8-B60A-60645FF30189}"),
                "Insert 'if' construct. Returns if variable within current scope is null",
                TemplateTypes.Insert,
                new TemplateScope("C#", TemplateScopes.TypeMember));

            // Shares acronym 'w' with the JavaScript and VB.NET while templates; the three differ
            // in the language named in their TemplateScope.
            yield return new TemplateDefinition(
                "while ($1=SELECT_VARIABLE(bool)$)" + Environment.NewLine +
                "{" + Environment.NewLine +
                "|" + Environment.NewLine +
                "}",
                new TemplateAcronym("w"),
                Guid.Parse("{26BAA76B-58A3-491B-8D46-BF337373C853}"),
                "Insert 'while' loop",
                TemplateTypes.Insert,
                new TemplateScope("C#", TemplateScopes.TypeMember));

            // The condition placeholder sits after the body, in the closing 'while (...);' line,
            // so its declaration is the last thing in the text.
            yield return new TemplateDefinition(
                "do" + Environment.NewLine +
                "{" + Environment.NewLine +
                "|" + Environment.NewLine +
                "} while ($1=SELECT_VARIABLE(bool)$);",
                new TemplateAcronym("dlw"),
                Guid.Parse("{79DBEB66-8380-4B3E-AD12-4E68959A49A3}"),
                "Insert 'do'-'while' loop",
                TemplateTypes.Insert,
                new TemplateScope("C#", TemplateScopes.TypeMember));

            // The catch variable name comes from SUGGEST_EXCEPTION_NAME() with no arguments. The
            // caught type is fixed to Exception, and the catch body is empty.
            yield return new TemplateDefinition(
                "try" + Environment.NewLine +
                "{" + Environment.NewLine +
                "|" + Environment.NewLine +
                "}" + Environment.NewLine +
                "catch (Exception $1=SUGGEST_EXCEPTION_NAME()$)" + Environment.NewLine +
                "{" + Environment.NewLine +
                "}",
                new TemplateAcronym("tx"),
                Guid.Parse("{FFAA33E2-91EC-4C95-8E2E-97F2D1D4A664}"),
                "Insert 'try'-'catch' construct",
                TemplateTypes.Insert,
                new TemplateScope("C#", TemplateScopes.TypeMember));

            // Placeholder 1 has no function and appears twice. It is an argument to
            // SUGGEST_FRIENDLY_NAME together with the literal mock, and it is the generic type
            // argument of Mock.Create. The same placeholder number is used in both spots.
            yield return new TemplateDefinition(
                "var $2=SUGGEST_FRIENDLY_NAME($1$, mock)$ = Mock.Create<$1$>();",
                new TemplateAcronym("cm"),
                Guid.Parse("{EA9B2AA2-B7A3-4D8C-B45F-1843A250A7A2}"),
                "Insert mock",
                TemplateTypes.Insert,
                new TemplateScope("C#", TemplateScopes.TypeMember));

            // Scoped to TemplateScopes.Type rather than TypeMember like the statement templates
            // above. Both placeholders are bare, with no function.
            yield return new TemplateDefinition(
                "public $1$ $2$ { get; set; }",
                new TemplateAcronym("a"),
                Guid.Parse("{40328DC1-6484-45EF-A916-89B66A677A09}"),
                "Insert public auto-implemented property",
                TemplateTypes.Insert,
                new TemplateScope("C#", TemplateScopes.Type));

            // Placeholder 3 is declared in the getter through SELECT_VARIABLE($1$), which passes
            // the property type placeholder, and is reused by number in the setter. Getter and
            // setter therefore name the same variable.
            yield return new TemplateDefinition(
                "public $1$ $2$" + Environment.NewLine +
                "{" + Environment.NewLine +
                "get" + Environment.NewLine +
                "{" + Environment.NewLine +
                "return $3=SELECT_VARIABLE($1$)$;" + Environment.NewLine +
                "}" + Environment.NewLine +
                "set" + Environment.NewLine +
                "{" + Environment.NewLine +
                "$3$ = value;" + Environment.NewLine +
                "}" + Environment.NewLine +
                "}",
                new TemplateAcronym("p"),
                Guid.Parse("{CB7F13E5-2B7D-4491-93D3-89612769DA0E}"),
                "Insert public property",
                TemplateTypes.Insert,
                new TemplateScope("C#", TemplateScopes.Type));

            // Type declaration templates combine CompilationUnit and Type in a single scope, while
            // the member-level templates above use one flag.
            yield return new TemplateDefinition(
                "class $1$" + Environment.NewLine +
                "{" + Environment.NewLine +
                "|" + Environment.NewLine +
                "}",
                new TemplateAcronym("c"),
                Guid.Parse("{14359E82-07A6-4CE7-AE05-1087B2A7BDDC}"),
                "Insert class",
                TemplateTypes.Insert,
                new TemplateScope("C#", TemplateScopes.CompilationUnit | TemplateScopes.Type));

            // Same shape as 'c'; only the keyword, acronym, Guid and description change.
            yield return new TemplateDefinition(
                "struct $1$" + Environment.NewLine +
                "{" + Environment.NewLine +
                "|" + Environment.NewLine +
                "}",
                new TemplateAcronym("s"),
                Guid.Parse("{CE0593EC-08FE-4ED7-9FB4-244D3B5D8F05}"),
                "Insert struct",
                TemplateTypes.Insert,
                new TemplateScope("C#", TemplateScopes.CompilationUnit | TemplateScopes.Type));

            // Acronym 'e' is used again for the VB.NET enum and for the HTML element template,
            // each under a different language scope.
            yield return new TemplateDefinition(
                "enum $1$" + Environment.NewLine +
                "{" + Environment.NewLine +
                "|" + Environment.NewLine +
                "}",
                new TemplateAcronym("e"),
                Guid.Parse("{630290E7-1A82-47A1-9460-9F48409716D6}"),
                "Insert enum",
                TemplateTypes.Insert,
                new TemplateScope("C#", TemplateScopes.CompilationUnit | TemplateScopes.Type));

            // Acronym 'i' is repeated by the VB.NET Interface template, whose scope adds VBModule
            // to these two flags.
            yield return new TemplateDefinition(
                "interface $1$" + Environment.NewLine +
                "{" + Environment.NewLine +
                "|" + Environment.NewLine +
                "}",
                new TemplateAcronym("i"),
                Guid.Parse("{51CCA685-F706-4670-9201-316A26415DAF}"),
                "Insert interface",
                TemplateTypes.Insert,
                new TemplateScope("C#", TemplateScopes.CompilationUnit | TemplateScopes.Type));


            // First Surround template, with a null acronym. It lists two scopes: C# at all three
            // levels, and JavaScript at CompilationUnit and JSFunction. The C# 'if'-'else' and
            // 'while' surrounds below also carry a JavaScript scope.
            yield return new TemplateDefinition(
                "{" + Environment.NewLine +
                "$STATEMENT_SELECTION$|" + Environment.NewLine +
                "}",
                null,
                Guid.Parse("{90968B6A-ACC4-4E0D-80BD-14C6A69FD443}"),
                "Surround with block",
                TemplateTypes.Surround,
                new TemplateScope("C#", TemplateScopes.CompilationUnit | TemplateScopes.Type | TemplateScopes.TypeMember),
                new TemplateScope("JavaScript", TemplateScopes.CompilationUnit | TemplateScopes.JSFunction));

            // $STATEMENT_SELECTION$ is directly followed by '|' inside the try block. The catch
            // clause matches the 'tx' insert template, with an empty body.
            yield return new TemplateDefinition(
                "try" + Environment.NewLine +
                "{" + Environment.NewLine +
                "$STATEMENT_SELECTION$|" + Environment.NewLine +
                "}" + Environment.NewLine +
                "catch (Exception $1=SUGGEST_EXCEPTION_NAME()$)" + Environment.NewLine +
                "{" + Environment.NewLine +
                "}",
                null,
                Guid.Parse("{FD9C2C63-6510-471B-80E8-5CAEC1F15DEA}"),
                "Surround with 'try'-'catch' construct",
                TemplateTypes.Surround,
                new TemplateScope("C#", TemplateScopes.TypeMember));

            // Extends the previous surround with an empty finally block; the marker stays right
            // after the selection in the try block.
            yield return new TemplateDefinition(
                "try" + Environment.NewLine +
                "{" + Environment.NewLine +
                "$STATEMENT_SELECTION$|" + Environment.NewLine +
                "}" + Environment.NewLine +
                "catch (Exception $1=SUGGEST_EXCEPTION_NAME()$)" + Environment.NewLine +
                "{" + Environment.NewLine +
                "}" + Environment.NewLine +
                "finally" + Environment.NewLine +
                "{" + Environment.NewLine +
                "}",
                null,
                Guid.Parse("{9F775D21-21B4-4A0B-9F05-EA3CDC8536F2}"),
                "Surround with 'try'-'catch'-'finally' construct",
                TemplateTypes.Surround,
                new TemplateScope("C#", TemplateScopes.TypeMember));

            // Unlike every other surround template here, the '|' marker is on its own line inside
            // the finally block instead of directly after $STATEMENT_SELECTION$.
            yield return new TemplateDefinition(
                "try" + Environment.NewLine +
                "{" + Environment.NewLine +
                "$STATEMENT_SELECTION$" + Environment.NewLine +
                "}" + Environment.NewLine +
                "finally" + Environment.NewLine +
                "{" + Environment.NewLine +
                "|" + Environment.NewLine +
                "}",
                null,
                Guid.Parse("{29488C16-9294-42E2-B99E-838D8122F041}"),
                "Surround with 'try'-'finally' construct",
                TemplateTypes.Surround,
                new TemplateScope("C#", TemplateScopes.TypeMember));

            // C#-only if surround. A separate JavaScript if surround further down calls
            // SELECT_VARIABLE() without the bool type list.
            yield return new TemplateDefinition(
                "if ($1=SELECT_VARIABLE(bool)$)" + Environment.NewLine +
                "{" + Environment.NewLine +
                "$STATEMENT_SELECTION$|" + Environment.NewLine +
                "}",
                null,
                Guid.Parse("{5EA0D0BE-55EB-4868-9744-25CD5301F081}"),
                "Surround with 'if' construct",
                TemplateTypes.Surround,
                new TemplateScope("C#", TemplateScopes.TypeMember));

            // Besides C# at TypeMember, this one is also scoped to JavaScript. That language gets
            // the same text, including the bool type list in SELECT_VARIABLE.
            yield return new TemplateDefinition(
                "if ($1=SELECT_VARIABLE(bool)$)" + Environment.NewLine +
                "{" + Environment.NewLine +
                "$STATEMENT_SELECTION$|" + Environment.NewLine +
                "}" + Environment.NewLine +
                "else" + Environment.NewLine +
                "{" + Environment.NewLine +
                "}",
                null,
                Guid.Parse("{0F309BB0-A333-468B-A02D-B463BEBC98EC}"),
                "Surround with 'if'-'else' construct",
                TemplateTypes.Surround,
                new TemplateScope("C#", TemplateScopes.TypeMember),
                new TemplateScope("JavaScript", TemplateScopes.CompilationUnit | TemplateScopes.JSFunction));

            // Like the if-else surround, this carries a second JavaScript scope, so one text
            // serves both languages.
            yield return new TemplateDefinition(
                "while ($1=SELECT_VARIABLE(bool)$)" + Environment.NewLine +
                "{" + Environment.NewLine +
                "$STATEMENT_SELECTION$|" + Environment.NewLine +
                "}",
                null,
                Guid.Parse("{A402A94B-6472-4D5F-8267-A603034FD1D2}"),
                "Surround with 'while' construct",
                TemplateTypes.Surround,
                new TemplateScope("C#", TemplateScopes.TypeMember),
                new TemplateScope("JavaScript", TemplateScopes.CompilationUnit | TemplateScopes.JSFunction));

            // The condition comes after the selected statements, in the closing 'while (...);'
            // line.
            yield return new TemplateDefinition(
                "do" + Environment.NewLine +
                "{" + Environment.NewLine +
                "$STATEMENT_SELECTION$|" + Environment.NewLine +
                "} while ($1=SELECT_VARIABLE(bool)$);",
                null,
                Guid.Parse("{FD08F48E-BE31-40D2-82DD-9783682696E0}"),
                "Surround with 'do'-'while' construct",
                TemplateTypes.Surround,
                new TemplateScope("C#", TemplateScopes.TypeMember));

            // Placeholder 1 has no function, so the using header is left free, and the selection
            // becomes the block body.
            yield return new TemplateDefinition(
                "using ($1$)" + Environment.NewLine +
                "{" + Environment.NewLine +
                "$STATEMENT_SELECTION$|" + Environment.NewLine +
                "}",
                null,
                Guid.Parse("{0E6CB751-D370-44E2-9D42-5A2070BC7919}"),
                "Surround with 'using' construct",
                TemplateTypes.Surround,
                new TemplateScope("C#", TemplateScopes.TypeMember));

            // The only C# surround scoped to CompilationUnit alone; the VB.NET Namespace surround
            // is scoped the same way.
            yield return new TemplateDefinition(
                "namespace $1$" + Environment.NewLine +
                "{" + Environment.NewLine +
                "$STATEMENT_SELECTION$|" + Environment.NewLine +
                "}",
                null,
                Guid.Parse("{67583F0C-0C0D-4F38-942B-A9251551CAAA}"),
                "Surround with 'namespace' construct",
                TemplateTypes.Surround,
                new TemplateScope("C#", TemplateScopes.CompilationUnit));

            // JavaScript statements

            yield return new TemplateDefinition(
                "for (var $2=SUGGEST_INDEX_NAME()$ = 0; $2$ < $1=SELECT_VARIABLE()$; $2$++)" + Environment.NewLine +
                "{" + Environment.NewLine +
                "|" + Environment.NewLine +
                "}",
                new TemplateAcronym("f"),
                Guid.Parse("{3805EBCF-C097-4453-BF97-1BC0993A12A9}"),
                "Insert 'for' loop",
                TemplateTypes.Insert,
                new TemplateScope("JavaScript", TemplateScopes.CompilationUnit | TemplateScopes.JSFunction));

            // JavaScript texts call SELECT_VARIABLE() with no type list, in contrast to the bool
            // list used by the C# and VB.NET if templates.
            yield return new TemplateDefinition(
                "if ($1=SELECT_VARIABLE()$)" + Environment.NewLine +
                "{" + Environment.NewLine +
                "|" + Environment.NewLine +
                "}",
                new TemplateAcronym("if"),
                Guid.Parse("{200653AE-2222-4BE2-B586-7B442D89CC99}"),
                "Insert 'if' construct",
                TemplateTypes.Insert,
                new TemplateScope("JavaScript", TemplateScopes.CompilationUnit | TemplateScopes.JSFunction));

            // Same as the JavaScript 'if' text with an empty else block added; the marker stays in
            // the if branch.
            yield return new TemplateDefinition(
                "if ($1=SELECT_VARIABLE()$)" + Environment.NewLine +
                "{" + Environment.NewLine +
                "|" + Environment.NewLine +
                "}" + Environment.NewLine +
                "else" + Environment.NewLine +
                "{" + Environment.NewLine +
                "}",
                new TemplateAcronym("ifl"),
                Guid.Parse("{EBFE7B22-B1DF-4830-9FD2-4C739C3360AE}"),
                "Insert 'if'-'else' construct",
                TemplateTypes.Insert,
                new TemplateScope("JavaScript", TemplateScopes.CompilationUnit | TemplateScopes.JSFunction));

            // JavaScript while loop with an untyped SELECT_VARIABLE() condition, scoped like the
            // other JavaScript statement templates.
            yield return new TemplateDefinition(
                "while ($1=SELECT_VARIABLE()$)" + Environment.NewLine +
                "{" + Environment.NewLine +
                "|" + Environment.NewLine +
                "}",
                new TemplateAcronym("w"),
                Guid.Parse("{52176733-56C7-401A-8FE4-B0B61803CB10}"),
                "Insert 'while' loop",
                TemplateTypes.Insert,
                new TemplateScope("JavaScript", TemplateScopes.CompilationUnit | TemplateScopes.JSFunction));

            // The function name is a bare placeholder. Scoped to CompilationUnit only, without the
            // JSFunction flag that the JavaScript statement templates carry.
            yield return new TemplateDefinition(
                "function $1$ ()" + Environment.NewLine +
                "{" + Environment.NewLine +
                "|" + Environment.NewLine +
                "}",
                new TemplateAcronym("fn"),
                Guid.Parse("{D35B0050-62AD-4AD6-BD36-09FFF64117BA}"),
                "Insert function",
                TemplateTypes.Insert,
                new TemplateScope("JavaScript", TemplateScopes.CompilationUnit));

            // Carries no '|' marker, like the property, mock and CSS property templates;
            // placeholder 1 is bare.
            yield return new TemplateDefinition(
                "document.write($1$);",
                new TemplateAcronym("dw"),
                Guid.Parse("{844EF898-159B-4CBE-B939-4CAB30E0B8A7}"),
                "Insert 'document.write()' statement",
                TemplateTypes.Insert,
                new TemplateScope("JavaScript", TemplateScopes.CompilationUnit | TemplateScopes.JSFunction));

            // JavaScript-only if surround. Its SELECT_VARIABLE() has no type list, unlike the C#
            // surround of the same name.
            yield return new TemplateDefinition(
                "if ($1=SELECT_VARIABLE()$)" + Environment.NewLine +
                "{" + Environment.NewLine +
                "$STATEMENT_SELECTION$|" + Environment.NewLine +
                "}",
                null,
                Guid.Parse("{BEEA49CE-3915-47F3-8865-CD2DEF576B58}"),
                "Surround with 'if' construct",
                TemplateTypes.Surround,
                new TemplateScope("JavaScript", TemplateScopes.CompilationUnit | TemplateScopes.JSFunction));

            // Uses the catch(err) form with a fixed name, instead of SUGGEST_EXCEPTION_NAME as in
            // the C# and VB.NET versions.
            yield return new TemplateDefinition(
                "try" + Environment.NewLine +
                "{" + Environment.NewLine +
                "$STATEMENT_SELECTION$|" + Environment.NewLine +
                "}" + Environment.NewLine +
                "catch(err)" + Environment.NewLine +
                "{" + Environment.NewLine +
                "}",
                null,
                Guid.Parse("{F9861830-2EB5-478A-8409-5433A6DFFCFA}"),
                "Surround with 'try'-'catch' construct",
                TemplateTypes.Surround,
                new TemplateScope("JavaScript", TemplateScopes.CompilationUnit | TemplateScopes.JSFunction));

            // VB statement templates
            yield return new TemplateDefinition(
                "For Each $2=SUGGEST_ELEMENT_NAME($1$)$ As $3=GET_ELEMENT_TYPE($1$)$ In $1=SELECT_VARIABLE([],System.Collections.ArrayList,System.Collections.IList,System.Collections.IDictionary,System.Collections.Generic.List,System.Collections.Generic.IList,System.Collections.Generic.IDictionary)$" + Environment.NewLine +
                "|" + Environment.NewLine +
                "Next",
                new TemplateAcronym("fe"),
                Guid.Parse("{AB021E76-9891-4F67-BE73-D32479121804}"),
                "Insert 'For Each' loop. Choose from collection variables within current scope",
                TemplateTypes.Insert,
                new TemplateScope("VB.NET", TemplateScopes.TypeMember));

            // A VB For loop includes its upper bound, hence the '- 1' after .Length. Unlike the C#
            // 'fl' template, no element variable is declared in the body.
            yield return new TemplateDefinition(
                "For $2=SUGGEST_INDEX_NAME()$ = 0 To $1=SELECT_VARIABLE([])$.Length - 1" + Environment.NewLine +
                "|" + Environment.NewLine +
                "Next",
                new TemplateAcronym("fl"),
                Guid.Parse("{D0D10030-EF00-47CF-A960-503C834CBDC6}"),
                "Insert 'For' loop. Choose from array variables within current scope",
                TemplateTypes.Insert,
                new TemplateScope("VB.NET", TemplateScopes.TypeMember));

            // Same inclusive-bound handling, using .Count - 1 over the list type list.
            yield return new TemplateDefinition(
                "For $2=SUGGEST_INDEX_NAME()$ = 0 To $1=SELECT_VARIABLE(System.Collections.ArrayList,System.Collections.IList,System.Collections.Generic.List,System.Collections.Generic.IList)$.Count - 1" + Environment.NewLine +
                "|" + Environment.NewLine +
                "Next",
                new TemplateAcronym("fc"),
                Guid.Parse("{4686D63F-869A-49FF-88C4-58E6E1AD66CA}"),
                "Insert 'For' loop. Choose from list variables within current scope",
                TemplateTypes.Insert,
                new TemplateScope("VB.NET", TemplateScopes.TypeMember));

            // Adds short to the int and uint list of the C# counterpart and subtracts 1 because To
            // is inclusive. For a count of 3 the index runs 0, 1, 2.
            yield return new TemplateDefinition(
                "For $2=SUGGEST_INDEX_NAME()$ = 0 To $1=SELECT_VARIABLE(int,uint,short)$ - 1" + Environment.NewLine +
                "|" + Environment.NewLine +
                "Next",
                new TemplateAcronym("f"),
                Guid.Parse("{A243BB91-A7FC-45D9-9A4A-95C328CE3E4C}"),
                "Insert 'For' loop. Choose loop iterations count from integer variables within current scope",
                TemplateTypes.Insert,
                new TemplateScope("VB.NET", TemplateScopes.TypeMember));

            // No trailing semicolon and no '|' marker, following VB statement syntax.
            yield return new TemplateDefinition(
                "Console.WriteLine($1=SELECT_VARIABLE()$)",
                new TemplateAcronym("cw"),
                Guid.Parse("{DFBF1C18-D6DA-4352-B22E-8419070196F9}"),
                "Insert 'Console.WriteLine()' statement",
                TemplateTypes.Insert,
                new TemplateScope("VB.NET", TemplateScopes.TypeMember));

            // Multi-line If with Then, closed by End If, with the marker as the body line.
            yield return new TemplateDefinition(
                "If $1=SELECT_VARIABLE(bool)$ Then" + Environment.NewLine +
                "|" + Environment.NewLine +
                "End If",
                new TemplateAcronym("if"),
                Guid.Parse("{7307E11D-0BE9-411C-94C3-FCBF9E6BC808}"),
                "Insert 'If' construct",
                TemplateTypes.Insert,
                new TemplateScope("VB.NET", TemplateScopes.TypeMember));

            // The Else line is directly followed by End If, leaving the Else branch empty.
            yield return new TemplateDefinition(
                "If $1=SELECT_VARIABLE(bool)$ Then" + Environment.NewLine +
                "|" + Environment.NewLine +
                "Else" + Environment.NewLine +
                "End If",
                new TemplateAcronym("ifl"),
                Guid.Parse("{93A96A1C-152A-4F92-AA6A-932C638872E9}"),
                "Insert 'If'-'Else' construct",
                TemplateTypes.Insert,
                new TemplateScope("VB.NET", TemplateScopes.TypeMember));

            // The only VB.NET insert template that passes a priority (High). Its C# counterpart
            // passes none and so uses the constructor form without a priority. 'Is Nothing' tests
            // for a null reference.
            yield return new TemplateDefinition(
                "If $1=SELECT_VARIABLE()$ Is Nothing Then" + Environment.NewLine +
                "Return|" + Environment.NewLine +
                "End If",
                new TemplateAcronym("ifna"),
                Guid.Parse("{6134E08A-9A20-46E3-A6C5-AB9EE70B2AF5}"),
                "Insert 'If' construct. Returns if variable within current scope is Nothing",
                TemplateTypes.Insert,
                TemplatePriorities.High,
                new TemplateScope("VB.NET", TemplateScopes.TypeMember));

            // VB While loop; End While closes it, and the condition uses the bool type list.
            yield return new TemplateDefinition(
                "While $1=SELECT_VARIABLE(bool)$" + Environment.NewLine +
                "|" + Environment.NewLine +
                "End While",
                new TemplateAcronym("w"),
                Guid.Parse("{D145C1ED-34C0-462F-9BD9-51B63C9F47DB}"),
                "Insert 'While' loop",
                TemplateTypes.Insert,
                new TemplateScope("VB.NET", TemplateScopes.TypeMember));

            // 'Loop While' tests after the body, so the body runs at least once before the
            // condition is checked.
            yield return new TemplateDefinition(
                "Do" + Environment.NewLine +
                "|" + Environment.NewLine +
                "Loop While $1=SELECT_VARIABLE(bool)$",
                new TemplateAcronym("dlw"),
                Guid.Parse("{D2171A3B-8CCB-4056-BF72-BAFA953E4AEF}"),
                "Insert 'Do'-'While' loop",
                TemplateTypes.Insert,
                new TemplateScope("VB.NET", TemplateScopes.TypeMember));

            // The header is 'Try ' with a trailing space. Two consecutive Environment.NewLine
            // values leave an empty line for the Catch body before End Try.
            yield return new TemplateDefinition(
                "Try " + Environment.NewLine +
                "|" + Environment.NewLine +
                "Catch $1=SUGGEST_EXCEPTION_NAME()$ As Exception" + Environment.NewLine +
                Environment.NewLine +
                "End Try",
                new TemplateAcronym("tx"),
                Guid.Parse("{7EAF385A-6512-4E43-8C34-E73B67CBAD70}"),
                "Insert 'Try'-'Catch' construct",
                TemplateTypes.Insert,
                new TemplateScope("VB.NET", TemplateScopes.TypeMember));

            // types in global space
            yield return new TemplateDefinition(
                "Class $1$" + Environment.NewLine +
                "|" + Environment.NewLine +
                "End Class",
                new TemplateAcronym("c"),
                Guid.Parse("{EF3C6890-6652-476B-BA01-F4DC16E49C53}"),
                "Insert class",
                TemplateTypes.Insert,
                new TemplateScope("VB.NET", TemplateScopes.CompilationUnit | TemplateScopes.Type | TemplateScopes.VBModule));
            // Global-space VB types add VBModule to CompilationUnit and Type, which is a wider
            // scope than the C# type declarations.
            yield return new TemplateDefinition(
                "Structure $1$" + Environment.NewLine +
                "|" + Environment.NewLine +
                "End Structure",
                new TemplateAcronym("s"),
                Guid.Parse("{AD5D0E69-DAFB-46CB-89E8-7F3F0F3F1BA3}"),
                "Insert structure",
                TemplateTypes.Insert,
                new TemplateScope("VB.NET", TemplateScopes.CompilationUnit | TemplateScopes.Type | TemplateScopes.VBModule));

            // Scoped like Class and Structure, including VBModule.
            yield return new TemplateDefinition(
                "Enum $1$" + Environment.NewLine +
                "|" + Environment.NewLine +
                "End Enum",
                new TemplateAcronym("e"),
                Guid.Parse("{97275686-5D96-47B3-8167-021023445968}"),
                "Insert enum",
                TemplateTypes.Insert,
                new TemplateScope("VB.NET", TemplateScopes.CompilationUnit | TemplateScopes.Type | TemplateScopes.VBModule));

            // types inside a type
            yield return new TemplateDefinition(
                "Public Property $2$() As $1$",
                new TemplateAcronym("a"),
                Guid.Parse("{AC9F64EC-6088-4CF5-89CE-58631B9F31CD}"),
                "Insert public auto-implemented property",
                TemplateTypes.Insert,
                new TemplateScope("VB.NET", TemplateScopes.Type | TemplateScopes.VBModule));

            // Placeholder 3, chosen by SELECT_VARIABLE($1$) in Get, is reused in Set, as in the C#
            // 'p' template. Value is the implicit parameter of a VB setter.
            yield return new TemplateDefinition(
                "Public Property $2$() As $1$" + Environment.NewLine +
                "Get" + Environment.NewLine +
                "Return $3=SELECT_VARIABLE($1$)$" + Environment.NewLine +
                "End Get" + Environment.NewLine +
                "Set" + Environment.NewLine +
                "$3$ = Value" + Environment.NewLine +
                "End Set" + Environment.NewLine +
                "End Property",
                new TemplateAcronym("p"),
                Guid.Parse("{B882A0DA-DD91-4CD6-A422-BFA51462D4C8}"),
                "Insert public property",
                TemplateTypes.Insert,
                new TemplateScope("VB.NET", TemplateScopes.Type | TemplateScopes.VBModule));

            // Placed after the properties but scoped like the global VB types, including
            // CompilationUnit.
            yield return new TemplateDefinition(
                "Interface $1$" + Environment.NewLine +
                "|" + Environment.NewLine +
                "End Interface",
                new TemplateAcronym("i"),
                Guid.Parse("{54992507-BA33-4AC0-8CB4-B9ADC9E840F4}"),
                "Insert interface",
                TemplateTypes.Insert,
                new TemplateScope("VB.NET", TemplateScopes.CompilationUnit | TemplateScopes.Type | TemplateScopes.VBModule));


            // surrounds
            yield return new TemplateDefinition(
                "Try" + Environment.NewLine +
                "$STATEMENT_SELECTION$|" + Environment.NewLine +
                "Catch $1=SUGGEST_EXCEPTION_NAME()$ As Exception" + Environment.NewLine +
                "End Try",
                null,
                Guid.Parse("{2381C091-B025-4883-92C7-7FAB81226F37}"),
                "Surround with 'Try'-'Catch' construct",
                TemplateTypes.Surround,
                new TemplateScope("VB.NET", TemplateScopes.TypeMember));

            // Adds an empty Finally clause; the Catch line has no body line of its own.
            yield return new TemplateDefinition(
                "Try" + Environment.NewLine +
                "$STATEMENT_SELECTION$|" + Environment.NewLine +
                "Catch $1=SUGGEST_EXCEPTION_NAME()$ As Exception" + Environment.NewLine +
                "Finally" + Environment.NewLine +
                "End Try",
                null,
                Guid.Parse("{34D64CFA-B87F-42DE-A9C7-0E151CD325D1}"),
                "Surround with 'Try'-'Catch'-'Finally' construct",
                TemplateTypes.Surround,
                new TemplateScope("VB.NET", TemplateScopes.TypeMember));

            // Try-Finally without Catch. Here the marker follows the selection, unlike the C#
            // try-finally surround.
            yield return new TemplateDefinition(
                "Try" + Environment.NewLine +
                "$STATEMENT_SELECTION$|" + Environment.NewLine +
                "Finally" + Environment.NewLine +
                "End Try",
                null,
                Guid.Parse("{796BBB1A-2173-4DF7-95CA-FD33139DDBF4}"),
                "Surround with 'Try'-'Finally' construct",
                TemplateTypes.Surround,
                new TemplateScope("VB.NET", TemplateScopes.TypeMember));

            // The selection and marker form the If body, and the condition uses the same
            // bool-listed SELECT_VARIABLE as the insert templates.
            yield return new TemplateDefinition(
                "If $1=SELECT_VARIABLE(bool)$" + Environment.NewLine +
                "$STATEMENT_SELECTION$|" + Environment.NewLine +
                "End If",
                null,
                Guid.Parse("{94AF5480-EDD2-42C5-9FD3-7AC7BE1F3895}"),
                "Surround with 'If' construct",
                TemplateTypes.Surround,
                new TemplateScope("VB.NET", TemplateScopes.TypeMember));

            // The Else branch is left empty, directly followed by End If.
            yield return new TemplateDefinition(
                "If $1=SELECT_VARIABLE(bool)$" + Environment.NewLine +
                "$STATEMENT_SELECTION$|" + Environment.NewLine +
                "Else" + Environment.NewLine +
                "End If",
                null,
                Guid.Parse("{EF183523-FDA0-473C-AC27-E4A25BEEE6E5}"),
                "Surround with 'If'-'Else' construct",
                TemplateTypes.Surround,
                new TemplateScope("VB.NET", TemplateScopes.TypeMember));

            // The selection becomes the While body, with the condition in the header.
            yield return new TemplateDefinition(
                "While $1=SELECT_VARIABLE(bool)$" + Environment.NewLine +
                "$STATEMENT_SELECTION$|" + Environment.NewLine +
                "End While",
                null,
                Guid.Parse("{358ECEC3-EAFC-4AC3-BB0C-9CFD7A839AAE}"),
                "Surround with 'While' construct",
                TemplateTypes.Surround,
                new TemplateScope("VB.NET", TemplateScopes.TypeMember));

            // The condition follows the selection in the Loop While line, so the wrapped
            // statements run before the first test.
            yield return new TemplateDefinition(
                "Do" + Environment.NewLine +
                "$STATEMENT_SELECTION$|" + Environment.NewLine +
                "Loop While $1=SELECT_VARIABLE(bool)$",
                null,
                Guid.Parse("{85F9F2C8-7121-4850-B8E8-C0A005C27D58}"),
                "Surround with 'Do'-'While' construct",
                TemplateTypes.Surround,
                new TemplateScope("VB.NET", TemplateScopes.TypeMember));

            // The Using header is a bare placeholder with no function.
            yield return new TemplateDefinition(
                "Using $1$" + Environment.NewLine +
                "$STATEMENT_SELECTION$|" + Environment.NewLine +
                "End Using",
                null,
                Guid.Parse("{7EBC5868-1CFF-496B-AF30-9EBF3F619ACE}"),
                "Surround with 'Using' construct",
                TemplateTypes.Surround,
                new TemplateScope("VB.NET", TemplateScopes.TypeMember));

            // Like the C# namespace surround, scoped to CompilationUnit alone.
            yield return new TemplateDefinition(
                "Namespace $1$" + Environment.NewLine +
                "$STATEMENT_SELECTION$|" + Environment.NewLine +
                "End Namespace",
                null,
                Guid.Parse("{B7AC8728-7E0B-4B17-8D63-602DC0F0D63D}"),
                "Surround with 'Namespace' construct",
                TemplateTypes.Surround,
                new TemplateScope("VB.NET", TemplateScopes.CompilationUnit));

            // HTML Templates

            yield return new TemplateDefinition(
                "<$1=SELECT(TAG)$>|</$1$>",
                new TemplateAcronym("e"),
                Guid.Parse("{AC92D953-6682-45B5-AB56-0EC79D3AB338}"),
                "Insert element",
                TemplateTypes.Insert,
                TemplatePriorities.Low,
                new TemplateScope("HTML", TemplateScopes.CompilationUnit | TemplateScopes.HtmlElementContent));

            // Shares SELECT(TAG) with the element template but has no closing tag. The marker sits
            // before '/>'.
            yield return new TemplateDefinition(
                "<$1=SELECT(TAG)$ |/>",
                new TemplateAcronym("ec"),
                Guid.Parse("{6028FD7F-B9A1-4E1C-A86D-7773CCF00D5A}"),
                "Insert self-closing tag element",
                TemplateTypes.Insert,
                TemplatePriorities.Low,
                new TemplateScope("HTML", TemplateScopes.CompilationUnit | TemplateScopes.HtmlElementContent));

            // Placeholder 1 fills the href value; the marker lies between the opening and closing
            // a tags.
            yield return new TemplateDefinition(
                "<a href=\"$1$\">|</a>",
                new TemplateAcronym("a"),
                Guid.Parse("{572CE800-5269-4607-A31A-0BAB9669A471}"),
                "Insert href element",
                TemplateTypes.Insert,
                TemplatePriorities.Low,
                new TemplateScope("HTML", TemplateScopes.CompilationUnit | TemplateScopes.HtmlElementContent));

            // SELECT here gets a comma-separated list of literal type strings, and placeholder 1
            // fills the type attribute.
            yield return new TemplateDefinition(
                "<script type=\"$1=SELECT(text/javascript, text/C#, text/VB, text/vbscript, text/ecmascript)$\">|</script>",
                new TemplateAcronym("sc"),
                Guid.Parse("{88F0BB54-D226-4A9A-B8EC-6088C5119DD9}"),
                "Insert script element",
                TemplateTypes.Insert,
                TemplatePriorities.Low,
                new TemplateScope("HTML", TemplateScopes.CompilationUnit | TemplateScopes.HtmlElementContent));

            // No placeholders: the type attribute is fixed, and only the marker line sits between
            // the tags.
            yield return new TemplateDefinition(
                "<style type=\"text/css\">" + Environment.NewLine +
                "|" + Environment.NewLine +
                "</style>",
                new TemplateAcronym("st"),
                Guid.Parse("{9D434A8A-30B3-46A0-867E-9715CBD3DFDD}"),
                "Insert style element",
                TemplateTypes.Insert,
                TemplatePriorities.Low,
                new TemplateScope("HTML", TemplateScopes.CompilationUnit | TemplateScopes.HtmlElementContent));

            // The only HTML template with Medium priority; the others use Low. Placeholder 1 is a
            // rel value from a literal list, placeholder 2 is a bare href, and placeholder 3 is a
            // type list with a single entry.
            yield return new TemplateDefinition(
                "<link rel=\"$1=SELECT(stylesheet, alternate, archives, author, bookmark, external, first, help, icon, last, license, next, nofollow, noreferrer, pingback, prefetch, prev, search, sidebar, tag, up)$\" href=\"$2$\" type=\"$3=SELECT(text/css)$\"/>",
                new TemplateAcronym("l"),
                Guid.Parse("{A237EEED-819B-4A05-92AD-9F1326D6D7C5}"),
                "Insert link element",
                TemplateTypes.Insert,
                TemplatePriorities.Medium,
                new TemplateScope("HTML", TemplateScopes.CompilationUnit | TemplateScopes.HtmlElementContent));

            // CSS Templates

            yield return new TemplateDefinition(
                "$1=SELECT(RULE)$" + Environment.NewLine +
                "{" + Environment.NewLine +
                "|" + Environment.NewLine +
                "}",
                new TemplateAcronym("r"),
                Guid.Parse("{735E2912-147F-46C7-AAEC-BB856839877A}"),
                "Insert rule",
                TemplateTypes.Insert,
                new TemplateScope("CSS", TemplateScopes.CompilationUnit),
                new TemplateScope("LESS", TemplateScopes.CompilationUnit | TemplateScopes.Rule));

            // Property templates are scoped to Rule only, in both CSS and LESS, while the rule
            // template above also allows CompilationUnit.
            yield return new TemplateDefinition(
                "$1=SELECT(property)$: $2=SELECT(value)$;",
                new TemplateAcronym("p"),
                Guid.Parse("{ED09DCB2-EE8B-4545-81C0-505C661B6DFC}"),
                "Insert property",
                TemplateTypes.Insert,
                new TemplateScope("CSS", TemplateScopes.Rule),
                new TemplateScope("LESS", TemplateScopes.Rule));

            // LESS Templates

            yield return new TemplateDefinition(
                ".$1=SELECT(mixin)$" + Environment.NewLine +
                "{" + Environment.NewLine +
                "|" + Environment.NewLine +
                "}",
                new TemplateAcronym("m"),
                Guid.Parse("{6CB880AA-5F44-42E5-BAFA-6E07DF2E41C0}"),
                "Insert mixin",
                TemplateTypes.Insert,
                new TemplateScope("LESS", TemplateScopes.CompilationUnit | TemplateScopes.Rule));

            // Adds a parameter placeholder after '@' inside the mixin parentheses; acronym 'mp'
            // sets it apart from the plain 'm' mixin.
            yield return new TemplateDefinition(
                ".$1=SELECT(mixin)$(@$2=SELECT(parameter)$)" + Environment.NewLine +
                "{" + Environment.NewLine +
                "|" + Environment.NewLine +
                "}",
                new TemplateAcronym("mp"),
                Guid.Parse("{3C0AEA3A-621A-4423-8EE4-F0A9225F6007}"),
                "Insert mixin with parameter",
                TemplateTypes.Insert,
                new TemplateScope("LESS", TemplateScopes.CompilationUnit | TemplateScopes.Rule));

            // LESS variable declaration: '@' comes before placeholder 1, and no '|' marker is
            // given.
            yield return new TemplateDefinition(
                "@$1=SELECT(variable)$: $2=SELECT(value)$;",
                new TemplateAcronym("v"),
                Guid.Parse("{D2BF6EBF-5D12-4E82-B178-213226FBB486}"),
                "Insert variable",
                TemplateTypes.Insert,
                new TemplateScope("LESS", TemplateScopes.CompilationUnit | TemplateScopes.Rule));
        }

        /// <summary>
        /// Yields the default new-file templates. Each FileTemplateDefinition wraps a one-element
        /// FileTemplateDescription array holding a file name, a null second argument, the file text
        /// and a language name. These are followed by an acronym, a Guid literal, a description and
        /// TemplateTypes.File. Only the HTML page passes an extra VSTemplate subtype. Acronyms here
        /// are whole words, and the texts name the declared type through GET_FILE_NAME().
        /// </summary>
        private static IEnumerable<FileTemplateDefinition> GetDefaultFileTemplates()
        {
            // C# templates
            yield return new FileTemplateDefinition(
                new FileTemplateDescription[] { new FileTemplateDescription("Class.cs", null, "namespace $1=SUGGEST_NAMESPACE()$" + Environment.NewLine +
                "{" + Environment.NewLine +
                " $2=SELECT(public,internal)$ class $3=GET_FILE_NAME()$" + Environment.NewLine +
                "{" + Environment.NewLine +
                "|" + Environment.NewLine +
                "}" + Environment.NewLine +
                "}", "C#") },
                new TemplateAcronym("Class"),
                Guid.Parse("{C707A054-14A8-4CC7-A21E-F74CA7132092}"),
                "Create new file containing class declaration",
                TemplateTypes.File);

            // Same as the class file template except for the file name, the struct keyword, the
            // acronym and the description.
            yield return new FileTemplateDefinition(
                new FileTemplateDescription[] { new FileTemplateDescription("Struct.cs", null, "namespace $1=SUGGEST_NAMESPACE()$" + Environment.NewLine +
                "{" + Environment.NewLine +
                " $2=SELECT(public,internal)$ struct $3=GET_FILE_NAME()$" + Environment.NewLine +
                "{" + Environment.NewLine +
                "|" + Environment.NewLine +
                "}" + Environment.NewLine +
                "}", "C#") },
                new TemplateAcronym("Struct"),
                Guid.Parse("{A2CDE598-C942-472B-A5B7-5A8720954956}"),
                "Create new file containing struct declaration",
                TemplateTypes.File);

            // Enum variant of the C# file template; the namespace comes from SUGGEST_NAMESPACE()
            // as in the others.
            yield return new FileTemplateDefinition(
                new FileTemplateDescription[] { new FileTemplateDescription("Enum.cs", null, "namespace $1=SUGGEST_NAMESPACE()$" + Environment.NewLine +
                "{" + Environment.NewLine +
                " $2=SELECT(public,internal)$ enum $3=GET_FILE_NAME()$" + Environment.NewLine +
                "{" + Environment.NewLine +
                "|" + Environment.NewLine +
                "}" + Environment.NewLine +
                "}", "C#") },
                new TemplateAcronym("Enum"),
                Guid.Parse("{91381B91-0E9F-4FA1-A2D5-4E95318BD8F8}"),
                "Create new file containing enum declaration",
                TemplateTypes.File);

            // Interface variant. The access modifier placeholder offers public or internal, like
            // the other C# file templates.
            yield return new FileTemplateDefinition(
                new FileTemplateDescription[] { new FileTemplateDescription("Interface.cs", null, "namespace $1=SUGGEST_NAMESPACE()$" + Environment.NewLine +
                "{" + Environment.NewLine +
                " $2=SELECT(public,internal)$ interface $3=GET_FILE_NAME()$" + Environment.NewLine +
                "{" + Environment.NewLine +
                "|" + Environment.NewLine +
                "}" + Environment.NewLine +
                "}", "C#") },
                new TemplateAcronym("Interface"),
                Guid.Parse("{3887A3E8-F7AA-44CB-82EE-5D976509AEB1}"),
                "Create new file containing interface declaration",
                TemplateTypes.File);

            // VB file templates
            yield return new FileTemplateDefinition(
                new FileTemplateDescription[] { new FileTemplateDescription("Class.vb", null, "$1=SELECT(Public,Friend)$ Class $2=GET_FILE_NAME()$" + Environment.NewLine +
                "|" + Environment.NewLine +
                "End Class", "VB.NET") },
                new TemplateAcronym("Class"),
                Guid.Parse("{A2DAB2E5-2461-4792-A4B9-9B852A85F999}"),
                "Create new file containing Class declaration",
                TemplateTypes.File);

            // VB file templates have no namespace wrapper and start with the modifier chosen from
            // Public and Friend. Their placeholders therefore run from 1 to 2, not 1 to 3.
            yield return new FileTemplateDefinition(
                new FileTemplateDescription[] { new FileTemplateDescription("Structure.vb", null, "$1=SELECT(Public,Friend)$ Structure $2=GET_FILE_NAME()$" + Environment.NewLine +
                "|" + Environment.NewLine +
                "End Structure", "VB.NET") },
                new TemplateAcronym("Structure"),
                Guid.Parse("{700A366F-57AD-4EC1-A943-C1F267DF01E3}"),
                "Create new file containing Structure declaration",
                TemplateTypes.File);

            // Enum variant of the VB file templates, built the same way.
            yield return new FileTemplateDefinition(
                new FileTemplateDescription[] { new FileTemplateDescription("Enum.vb", null, "$1=SELECT(Public,Friend)$ Enum $2=GET_FILE_NAME()$" + Environment.NewLine +
                "|" + Environment.NewLine +
                "End Enum", "VB.NET") },
                new TemplateAcronym("Enum"),
                Guid.Parse("{4617E8DB-E15E-4A79-BD90-4B6F006E1333}"),
                "Create new file containing Enum declaration",
                TemplateTypes.File);

            // Interface variant of the VB file templates, built the same way.
            yield return new FileTemplateDefinition(
                new FileTemplateDescription[] { new FileTemplateDescription("Interface.vb", null, "$1=SELECT(Public,Friend)$ Interface $2=GET_FILE_NAME()$" + Environment.NewLine +
                "|" + Environment.NewLine +
                "End Interface", "VB.NET") },
                new TemplateAcronym("Interface"),
                Guid.Parse("{44B94D93-994F-4F8D-BBED-07563E6DBB9A}"),
                "Create new file containing Interface declaration",
                TemplateTypes.File);

            // The only file template with a nested member: a Sub named through SELECT(Main), with
            // the marker in its body and placeholder 3 added.
            yield return new FileTemplateDefinition(
                new FileTemplateDescription[] { new FileTemplateDescription("Module.vb", null, "$1=SELECT(Public,Friend)$ Module $2=GET_FILE_NAME()$" + Environment.NewLine +
                "Sub $3=SELECT(Main)$()" + Environment.NewLine +
                "|" + Environment.NewLine +
                "End Sub" + Environment.NewLine +
                "End Module", "VB.NET") },
                new TemplateAcronym("Module"),
                Guid.Parse("{676CF085-8A68-4F70-A631-8A8F49000705}"),
                "Create new file containing Module declaration",
                TemplateTypes.File);

            // HTML file templates

            yield return new FileTemplateDefinition(
                new FileTemplateDescription[] { new FileTemplateDescription("HtmlPage.html", null, "<!DOCTYPE html>" + Environment.NewLine +
                "<html xmlns=\"http://www.w3.org/1999/xhtml\">" + Environment.NewLine +
                "<head>" + Environment.NewLine +
                " <title></title>" + Environment.NewLine +
                "</head>" + Environment.NewLine +
                "<body>" + Environment.NewLine +
                "|" + Environment.NewLine +
                "</body>" + Environment.NewLine +
                "</html>", "HTML") },
                new TemplateAcronym("HTML Page"),
                Guid.Parse("{15D860C1-0EE0-4B13-97AA-A671D9EA3649}"),
                "Create new file containing simple HTML page",
                TemplateTypes.File,
                CodeTemplates.VisualStudio.VSTemplate.TemplateSubType.Item);

            // CSS file templates

            yield return new FileTemplateDefinition(
                new FileTemplateDescription[] { new FileTemplateDescription("StyleSheet.css", null, "body {" + Environment.NewLine +
                " |" + Environment.NewLine +
                "}", "CSS") },
                new TemplateAcronym("Style Sheet"),
                Guid.Parse("{3E33F423-738B-4258-A9DD-EF5492FF155C}"),
                "Create new CSS style sheet file",
                TemplateTypes.File);

            // Same text as the CSS style sheet; only the file name, language name, acronym and
            // description differ.
            yield return new FileTemplateDefinition(
                new FileTemplateDescription[] { new FileTemplateDescription("LessStyleSheet.less", null, "body {" + Environment.NewLine +
                " |" + Environment.NewLine +
                "}", "LESS") },
                new TemplateAcronym("LESS Style Sheet"),
                Guid.Parse("{7BEAD20A-17CF-4AA3-834C-277410F2ED20}"),
                "Create new LESS style sheet file",
                TemplateTypes.File);
        }

        #endregion

        #region Find definitions methods

        /// <summary>
        /// Finds the exact match of a <see cref="ITemplateSettingsContainer"/>
        /// among all default settings containers
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="legacyTemplateDefinition">The template definition to find the default equal to</param>
        /// <param name="currentTemplateStructureVersion">The version of the legacy <see cref="TemplateDefinition"/> container.
        /// This is stored as the <see cref="TemplateDefinitionBase.TemplateStructureVersion"> property of the <see cref="ITemplateSettingsContainer"/> instance</see></param>
        /// <returns>An instance of <see cref="T"/> that is an exact match of the parameter</returns>
        public static T FindDefaultTemplateDefinition<T>(TemplateDefinitionBase legacyTemplateDefinition, int currentTemplateStructureVersion)
            where T : TemplateDefinitionBase
        {
            // Dispatches on the exact type argument. TemplateDefinition searches code templates
            // and FileTemplateDefinition searches file templates. Any other T, including
            // TemplateDefinitionBase itself, falls through to default(T), which is null under the
            // class constraint.
            Type type = typeof(T);
            if (type == typeof(TemplateDefinition))
            {
                // Returns the first code template that EqualsAllMembers accepts for the given
                // definition and version, or null when none does. The 'as T' cast holds because T
                // is TemplateDefinition here.
                return AllDefaultCodeTemplates.FirstOrDefault(x => x.EqualsAllMembers(legacyTemplateDefinition, currentTemplateStructureVersion)) as T;
            }
            else if (type == typeof(FileTemplateDefinition))
            {
                // Version 0 takes a stricter path: the definition must be a TemplateDefinition,
                // and its text must also match a file description once the $NEW_FILE$ marker is
                // stripped.
                if (currentTemplateStructureVersion == 0)
                {
                    // This means that the file template has been part of the "Templates" collection in old version of the Visual Studio plugin
                    if (legacyTemplateDefinition is TemplateDefinition)
                    {
                        // Scans the file templates in order and returns the first that passes both
                        // checks. If none passes, the loop ends and execution reaches default(T).
                        foreach (var item in AllDefaultFileTemplates)
                        {
                            // The member comparison runs first; the text is stripped and compared
                            // only for templates that already match.
                            if (item.EqualsAllMembers(legacyTemplateDefinition, currentTemplateStructureVersion))
                            {
                                // Strips the marker first, because none of the default file
                                // description texts contains $NEW_FILE$.
                                string templateText = RemoveNewFileConstantFromText((legacyTemplateDefinition as TemplateDefinition).Text);
                                // Equals is an exact, case-sensitive ordinal comparison, and the
                                // defaults are built with Environment.NewLine. Stored text that
                                // uses a different line break sequence therefore never matches. A
                                // match with any one of the template's descriptions is enough.
                                if (item.FileDescriptions.Any(x => x.Text.Equals(templateText)))
                                {
                                    return item as T;
                                }
                            }
                        }
                    }
                }
                else
                {
                    // For any nonzero version, the definition may be any TemplateDefinitionBase.
                    // The first file template accepted by EqualsAllMembers is returned, with no
                    // text check.
                    return AllDefaultFileTemplates.FirstOrDefault(x => x.EqualsAllMembers(legacyTemplateDefinition, currentTemplateStructureVersion)) as T;
                }
            }

            // Reached for an unsupported T, for a version 0 definition that is not a
            // TemplateDefinition, or when no file template passes both version 0 checks.
            return default(T);
        }

        /// <summary>
        /// Removes only the first $NEW_FILE$ occurrence; any later ones remain. Null or empty input
        /// yields an empty string rather than null, so the caller's Equals always receives a
        /// non-null argument.
        /// </summary>
        private static string RemoveNewFileConstantFromText(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return string.Empty;
            }

            string toReturn;

            // string.IndexOf with a string argument and no comparison type compares
            // culture-sensitively.
            int constantIndex = text.IndexOf(NewFileTemplateTextConstant);

            // No marker found: the text is returned unchanged.
            if (constantIndex == -1)
            {
                toReturn = text;
            }
            else
            {
                // Keeps everything before the marker.
                toReturn = text.Substring(0, constantIndex);
                // Appends everything after the marker; the length argument equals the remaining
                // character count, so the substring reaches the end. For "$NEW_FILE$class A" the
                // index is 0, the prefix is empty, and the suffix starts at 10 with length 17 - 0
                // - 10 = 7, giving "class A".
                toReturn += text.Substring(constantIndex + NewFileTemplateTextConstant.Length, text.Length - constantIndex - NewFileTemplateTextConstant.Length);
            }
            
            return toReturn;
        }

        #endregion
    }
}
