/*
 * Finds unit test methods in C#, Visual Basic and JavaScript syntax trees and reports them to the
 * user interface, keeping a per-file cache of TestMethodData. For each file, AnalysisStarted picks
 * the active framework analyzers once and clears that file's earlier results. Analyze then walks
 * the tree, asks each analyzer that supports the class's language whether the class and its
 * members are tests, and records each new TestMethodData in TestsData, foundMethodData and
 * currentEntities. It then sends currentEntities for the file. Store and Load persist TestsData
 * through an EngineDataStream, and Update resends empty results for cached paths whose file entry
 * no longer matches.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters;
using System.Text;
using Telerik.JustCode.Common.Extensions;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Abstraction;
using Telerik.JustCode.CommonLanguageModel.Collections;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.CommonLanguageModel.Data;
using Telerik.JustCode.CommonLanguageModel.Exceptions;
using Telerik.JustCode.CommonLanguageModel.Util;
using Telerik.JustCode.LanguageFrontend.CSharp;
using Telerik.JustCode.LanguageFrontend.JavaScript;
using Telerik.JustCode.LanguageFrontend.VisualBasic;
using Telerik.JustCode.TestRunner.Core.Data;
using Telerik.JustCode.Utils;

namespace Telerik.JustCode.TestRunner.Analyzers.Core {
  /// <summary>
  /// Exported under two contracts so it can be imported either as an engine module or directly as a
  /// TestAnalyzer.
  /// </summary>
  [Export (typeof (IEngineModule))]
  [Export (typeof (TestAnalyzer))]
  public class TestAnalyzer : IAnalyzerModule
  {
    /// <summary>
    /// Entities found for the file now being analyzed; cleared in AnalysisStarted and sent at the
    /// end of Analyze.
    /// </summary>
    private readonly List<TestSourceEntity> currentEntities = new List<TestSourceEntity>();
    /// <summary>
    /// Every TestMethodData reported so far, across all files; a new one equal to a member of this
    /// set is skipped. Entries leave only when their file is reanalyzed in AnalysisStarted, or all
    /// at once in Load.
    /// </summary>
    private readonly HashSet<TestMethodData> foundMethodData = new HashSet<TestMethodData>();

    /// <summary>
    /// Created lazily through TestsData; maps a file path to the test data found while analyzing
    /// that file.
    /// </summary>
    private Dictionary<FilePath, List<TestMethodData>> testMethodsData;
    private bool isAnalysisInProcess;
    /// <summary>
    /// True when the file being analyzed had tests before, so that an empty result is still sent to
    /// clear them.
    /// </summary>
    private bool hadPreviousResults;
    /// <summary>
    /// Null until the first RefreshActiveAnalyzers; after that it is kept and not rebuilt.
    /// </summary>
    private List<IUnitTestAnalyzer> activeTestAnalyzers;

    [Import]
    public Model Model { get; set; }

    [ImportMany]
    public List<IUnitTestAnalyzer> TestAnalyzers { get; set; }

    /// <summary>
    /// Does nothing; the work happens in Analyze(SyntaxTree).
    /// </summary>
    void IAnalyzerModule.Analyze(FileEntry file) {
    }

    /// <summary>
    /// Keeps only the analyzers that report an active framework, and only on the first call.
    /// Analyze reads Count on this list, so AnalysisStarted must have run before it.
    /// </summary>
    private void RefreshActiveAnalyzers() {
      if (this.activeTestAnalyzers == null) {
        this.activeTestAnalyzers = new List<IUnitTestAnalyzer>();

        foreach (var testAnalyzer in this.TestAnalyzers) {
          if (testAnalyzer.IsActiveTestFramework()) {
            this.activeTestAnalyzers.Add(testAnalyzer);
          }
        }
      }
    }

    /// <summary>
    /// Creates the dictionary on first use, so Load, Store and AnalysisStarted can use it before
    /// any analysis has run.
    /// </summary>
    public Dictionary<FilePath, List<TestMethodData>> TestsData {
      get {
        if (this.testMethodsData == null) {
          this.testMethodsData = new Dictionary<FilePath, List<TestMethodData>>();
        }

        return this.testMethodsData;
      }
    }

    /// <summary>
    /// Depth-first walk. A node is checked before its children, so an outer class is analyzed
    /// before its nested classes. A class whose type can't be resolved is skipped, but its children
    /// are still visited.
    /// </summary>
    private void AnalyzeNode(SyntaxTree ast, Node node) {
      // at first looking for the Classtypes

      if (ast.IsClassDeclarationNode(node)) {
        try {
          var classType = ast.GetClasstype(node);
          this.AnalyzeClasstype(classType, ast);
        } catch (UnknownEntityException) {}
      }

      // collecting the classtypes from the child nodes
      var childNodesCount = ast.GetChildCount(node);

      for (var i = 0; i < childNodesCount; i++) {
        var childNode = ast.GetChildNode(node, i);

        this.AnalyzeNode(ast, childNode);
      }
    }

    /// <summary>
    /// Runs each matching analyzer over the class and collects its tests. Within one analyzer pass,
    /// the first entity's class entity is kept, and later entities are pointed at that same object.
    /// For example, with tests M1 and M2, M2's entity ends up sharing M1's class entity.
    /// </summary>
    private void AnalyzeClasstype(Classtype classtype, SyntaxTree ast)
    {
        // Matches the class's language name against each analyzer's supported names, so a
        // framework never sees classes of other languages.
        foreach (var analyzer in this.activeTestAnalyzers.Where(analyzer => analyzer.SupportedLanguageNames.Contains(classtype.GetLanguage().GetNameString())))
        {
            try
            {
                // Reset for each analyzer, so one framework's ignore flag or class entity doesn't
                // carry over to the next.
                var isIgnoredClass = false;
                TestSourceEntity classTypeEntity = null;
    
                // CheckClasstype also checks the partial parts of the class.
                if (this.CheckClasstype(classtype, out isIgnoredClass, analyzer))
                {
                    var membersToCheck = new List<Member>();
                    // JavaScript classes get no member lookup; the analyzer is handed a single
                    // null member.
                    if (ast.GetLanguage() is JavaScriptLanguage)
                    {
                        membersToCheck.Add(null);
                    }
                    else
                    {
                        var members = this.GetMembersToCheck(ast, classtype);
                        membersToCheck.AddRange(members);
                    }
    
                    foreach (var member in membersToCheck)
                    {
                        var isMethodIgnored = false;
                        // Stays null, so MethodName below falls back to the member's own name.
                        var memberName = (string) null;
    
                        // An advanced analyzer builds the data itself and can return several
                        // TestMethodData for one member.
                        var advancedAnalyzer = analyzer as IAdvancedUnitTestAnalyzer;
                        if (advancedAnalyzer != null)
                        {
                            // in that case there can be multiple test method data for the same method node/declaration
                            var allTestMethods = advancedAnalyzer.GetTestMethods(classtype, member);
                            foreach (var testMethodData in allTestMethods)
                            {
                                // check if this method declaration already has found test methods data
                                if (this.foundMethodData.Contains(testMethodData))
                                {
                                    continue;
                                }
                                else
                                {
                                    // The class ignore flag comes from CheckClasstype and
                                    // overrides whatever the analyzer set.
                                    testMethodData.IsClassIgnored = isIgnoredClass;
                                    isMethodIgnored = testMethodData.IsMethodIgnored;
                                    // Stored under the analyzed file's path, even when the member
                                    // is inherited from another file. The key exists only because
                                    // AnalysisStarted added it; otherwise the indexer throws
                                    // KeyNotFoundException.
                                    this.TestsData[ast.GetFile().GetFilePath()].Add(testMethodData);
    
                                    var testSourceEntity = TestSourceEntity.CreateFromTestMethodData(testMethodData);
    
                                    if (isIgnoredClass || isMethodIgnored)
                                    {
                                        testSourceEntity.Ignored = true;
                                    }
    
                                    // The first entity in this pass supplies the class entity that
                                    // later entities share.
                                    if (classTypeEntity == null)
                                    {
                                        classTypeEntity = testSourceEntity.ClassTypeEntity as TestSourceEntity;
                                        
                                        if (isIgnoredClass)
                                        {
                                            classTypeEntity.Ignored = true;
                                        }
                                    }
                                    else
                                    {
                                        // The held class entity is reused only when Equals
                                        // matches; otherwise the entity keeps its own.
                                        if (testSourceEntity.ClassTypeEntity.Equals(classTypeEntity))
                                        {
                                            testSourceEntity.ClassTypeEntity = classTypeEntity;
                                        }
                                    }
    
                                    this.foundMethodData.Add(testMethodData);
                                    this.currentEntities.Add(testSourceEntity);
                                }
                            }
                        }
                        else if (analyzer.IsTestMethod(member, out isMethodIgnored))
                        {
                            // Class spans, class name and FilePath come from the class being
                            // analyzed. MethodFilePath and the owner names come from the member's
                            // enclosing class. These differ when the test is inherited from a base
                            // class.
                            var testMethodData = new TestMethodData
                            {
                                UniqueRunnerIdentifier = analyzer.UniqueRunnerIdentifier,
                                MethodCodeSpan = new CodeSpan(member.GetModifiersStartLocation(), member.GetEndLocation()),
                                ClassCodeSpan = classtype.GetCodeSpan(),
                                ClassNameCodeSpan = classtype.GetIdentifierSpan(),
                                MethodNameCodeSpan = member.GetIdentifierSpan(),
                                FilePath = classtype.GetFile().GetFilePath(),
                                ClassName = classtype.GetIdentifierString(ast.GetLanguage()),
                                NamespaceName = TestAnalyzer.GetContainerName(classtype),
                                FullyQualifiedClassName = TestAnalyzer.GetFullyQualifiedClassName(classtype),
                                MethodName = memberName ?? member.GetNameString(ast.GetLanguage()),
                                MethodFilePath = member.GetFile().GetFilePath(),
                                OwnerClassName = member.GetEnclosingClasstype().GetIdentifierString(ast.GetLanguage()),
                                OwnerNamespaceName = TestAnalyzer.GetContainerName(member.GetEnclosingClasstype()),
                                ProjectName = ast.GetFile().ProjectName,
                                ProjectFilePath = ast.GetFile().ProjectIdentifier,
                                IsClassIgnored = isIgnoredClass,
                                IsMethodIgnored = isMethodIgnored
                            };
    
                            // Duplicates are detected only after building, because the check uses
                            // TestMethodData equality over these fields.
                            if (this.foundMethodData.Contains(testMethodData))
                            {
                                continue;
                            }
    
                            this.TestsData[ast.GetFile().GetFilePath()].Add(testMethodData);
    
                            var testSourceEntity = TestSourceEntity.CreateFromTestMethodData(testMethodData);
    
                            if (isIgnoredClass || isMethodIgnored)
                            {
                                testSourceEntity.Ignored = true;
                            }
    
                            if (classTypeEntity == null)
                            {
                                classTypeEntity = testSourceEntity.ClassTypeEntity as TestSourceEntity;
                                
                                if (isIgnoredClass)
                                {
                                    classTypeEntity.Ignored = true;
                                }
                            }
                            else
                            {
                                // Every entity here comes from the same class, so the held class
                                // entity is applied without an equality check.
                                testSourceEntity.ClassTypeEntity = classTypeEntity;
                            }
    
                            this.foundMethodData.Add(testMethodData);
                            this.currentEntities.Add(testSourceEntity);
                        }
                    }
                }
            }
            catch (UnknownEntityException)
            {
            }
        }
    }


    /// <summary>
    /// Inherited members are taken from every superclass except the root class and this class's
    /// partial parts. Those overridden by this class's own declarations are removed, then the own
    /// declarations are added. For example, Base declares Test1 and Test2 and Derived overrides
    /// Test1: the result is Base.Test2 plus all of Derived's members, including Derived.Test1.
    /// </summary>
    private IList<Member> GetMembersToCheck(SyntaxTree ast, Classtype classtype) {
      var result = new List<Member>();

      // looking for inherited methods
      // ignoring the Object class
      var objectType = ast.GetLanguage().GetTypeSystem().GetRootClasstype(ast.GetFile());

      foreach (var superClasstype in
                                classtype.GetAllSuperClasstypes().Where(x => x != objectType)) {

        // A partial part of this class is not treated as a base class.
        if (superClasstype.IsPartialSisterClasstype(classtype)) {
          continue;
        }

        result.AddRange(superClasstype.GetDeclaredMembers().Select(x => x.Value));
      }

      var overridenMembers = new List<Member>();

      var current = classtype.GetDeclaredMembers();

      foreach (var item in current) {
        // The keys of GetAllOverriddenMembers are the members being overridden.
        overridenMembers.AddRange(item.Value.GetAllOverriddenMembers().Select(x => x.Key));
      }

      result.RemoveAll(x => overridenMembers.Contains(x));
      result.AddRange(current.Select(x => x.Value));

      return result;
    }

    /// <summary>
    /// The class counts as a test class if the main part or any partial part is one. It counts as
    /// ignored if the main part or any partial part is marked ignored.
    /// </summary>
    private bool CheckClasstype(Classtype classtype, out bool isIgnoredClass, IUnitTestAnalyzer testAnalyzer) {
      isIgnoredClass = false;

      var result = testAnalyzer.IsTestClass(classtype, out isIgnoredClass);

      var partialClasses = classtype.GetAllPartialSisterClasstypes();

      if (partialClasses != null) {
        var classes = partialClasses.ToList();

        foreach (var aClasstype in classes) {
          var isClassIgnored = false;

          if (testAnalyzer.IsTestClass(aClasstype, out isClassIgnored)) {
            result = true;
          }

          if (isClassIgnored) {
            isIgnoredClass = true;
          }
        }
      }

      return result;
    }

    /// <summary>
    /// Wraps one file's entities in a single-file list message for the user interface.
    /// </summary>
    private void SendTestAnalysisData(FilePath filePath, List<TestSourceEntity> dataToReturn) {
      var testAnalysisData = new TestAnalysisData(filePath, dataToReturn);
      this.Model.userinterface.SendUserData<TestAnalysisDataList>(new TestAnalysisDataList(testAnalysisData));
    }

    public void AnalysisCompleted(FileEntry file) {
    }

    /// <summary>
    /// A top-level class returns its namespace name; a nested class returns the full name of its
    /// enclosing class.
    /// </summary>
    public static string GetContainerName(Classtype classType) {
      if (classType.IsToplevel()) {
        return classType.GetNamespace().GetFullyQualifiedNameString();
      }

      return classType.GetEnclosingClasstype().GetFullyQualifiedNameString();
    }

    /// <summary>
    /// Nested names are joined with '+', built from the innermost class outward. For example, Deep
    /// inside Inner inside top-level N.Outer gives "N.Outer+Inner+Deep".
    /// </summary>
    public static string GetFullyQualifiedClassName(Classtype classType) {
      if (classType.IsToplevel()) {
        return classType.GetFullyQualifiedNameString();
      }

      var builder = new StringBuilder();

      while (!classType.IsToplevel()) {
        builder.Insert(0, classType.GetIdentifierString());
        builder.Insert(0, '+');
        classType = classType.GetEnclosingClasstype();
      }

      builder.Insert(0, classType.GetFullyQualifiedNameString());

      return builder.ToString();
    }

    /// <summary>
    /// Must run before Analyze for each file.
    /// </summary>
    public void AnalysisStarted(FileEntry file) {
      this.RefreshActiveAnalyzers();

      if (!this.TestsData.ContainsKey(file.GetFilePath())) {
        this.TestsData.Add(file.GetFilePath(), new List<TestMethodData>());
        this.hadPreviousResults = false;
      } else {
        // Remembers whether the file had tests, so Analyze sends a result even if none remain.
        this.hadPreviousResults = this.TestsData[file.GetFilePath()].Count > 0;

        // clean already calculated stuff for this file
        foreach (var aTestMethodData in this.TestsData[file.GetFilePath()]) {
          if (this.foundMethodData.Contains(aTestMethodData)) {
            this.foundMethodData.Remove(aTestMethodData);
          }
        }

        // Empties the existing list in place; the dictionary keeps the same list object.
        this.TestsData[file.GetFilePath()].Clear();
      }

      this.currentEntities.Clear();
    }

    public void Analyze(SyntaxTree ast) {
      // Other languages are skipped and nothing is sent for them.
      if (ast.GetLanguage() is CSLanguage || ast.GetLanguage() is VBLanguage || ast.GetLanguage() is JavaScriptLanguage) {
        if (Model.filespace.GetOptionsForAssembly(ast.GetFile()).Contains("SilverlightProject")) {
          // ignore Silverlight projects
          return;
        }

        if (!this.isAnalysisInProcess) {
          this.isAnalysisInProcess = true;
        }

        // With no active framework the walk is skipped, but an empty result may still be sent to
        // clear earlier tests.
        if (this.activeTestAnalyzers.Count > 0)
        {
            this.AnalyzeNode(ast, ast.GetRootNode());
        }

        // A file that never had tests and still has none sends nothing.
        if (this.currentEntities.Count > 0 || this.hadPreviousResults) {
          // send the data to the test runner about the newly found unit tests
          this.SendTestAnalysisData(ast.GetFile().GetFilePath(), this.currentEntities);
        }
      }
    }

    public void AnalysisCompleted() {
      this.isAnalysisInProcess = false;
    }

    /// <summary>
    /// Reads the layout Store writes: the file count, then for each file its path, its item count
    /// and each serialized TestMethodData. It replaces all cached state. Items that fail to
    /// deserialize are dropped, and the path stays in TestsData even with no items. Every file with
    /// at least one entity is sent in one message.
    /// </summary>
    public void Load(EngineDataStream stream) {
      // Same serializer settings as Store; Simple writes assembly names without version details.
      var formatter = new NetDataContractSerializer() { AssemblyFormat = FormatterAssemblyStyle.Simple };

      this.TestsData.Clear();
      this.foundMethodData.Clear();

      var filesCount = stream.ReadInt32();

      var dataToReturn = new List<TestAnalysisData>();

      for (var i = 0; i < filesCount; i++) {
        var path = stream.ReadFilePath();
        var testMethodsCount = stream.ReadInt32();

        var data = new List<TestMethodData>();
        var entities = new List<TestSourceEntity>();
        this.TestsData.Add(path, data);

        for (var j = 0; j < testMethodsCount; j++) {
          var testMethodData = new TestMethodData();

          if (formatter.TryDeserialize(stream.ReadUTF, ref testMethodData)) {
            data.Add(testMethodData);
            entities.Add(TestSourceEntity.CreateFromTestMethodData(testMethodData));
          }
        }

        if (entities.Count > 0) {
          dataToReturn.Add(new TestAnalysisData(path, entities));
        }
      }

      this.Model.userinterface.SendUserData<TestAnalysisDataList>(new TestAnalysisDataList(dataToReturn));
    }

    public void Store(EngineDataStream stream) {
      var formatter = new NetDataContractSerializer() { AssemblyFormat = FormatterAssemblyStyle.Simple };

      // The file count comes first; Load reads exactly this many path blocks.
      stream.WriteInt32(TestsData.Count);

      foreach (var key in TestsData) {
        stream.WriteFilePath(key.Key);

        var list = key.Value.Count;
        stream.WriteInt32(list);

        foreach (var iter in key.Value) {
          formatter.TrySerialize(iter, stream.WriteUTF);
        }
      }
    }

    /// <summary>
    /// Looks only at modified sources that are not project files.
    /// </summary>
    public void Update(SetOfInt invalidSourceIDs, SetOfInt modifiedSourceIDs, bool entitiesChanged) {
      foreach (var sourceID in modifiedSourceIDs) {
        var entry = this.Model.filespace.GetFileOfSource(sourceID);

        if (!entry.IsProjectFile) {
          var entryFilePath = entry.GetFilePath();

          // there can be many file paths that match this criteria and the ones that match must be updated (the entries for them must be resent)
          var matchingPaths = this.TestsData.Keys.Where(x => x.Path == entryFilePath.Path);

          // if the timestamp has changed then the entry for this path has changed and the file must be updated on the userinterface
          foreach (var filePathToUpdate in matchingPaths) {
            var entryToUpdate = this.Model.filespace.GetEntry(filePathToUpdate);

            // send an empty data list for this file, because now there are no analyzable test data 
            if (entryToUpdate.GetFilePath() != filePathToUpdate) {
              this.SendTestAnalysisData(filePathToUpdate, new List<TestSourceEntity>());
            }
          }
        }
      }
    }
  }
}
