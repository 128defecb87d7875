using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

// アセンブリに関する全般的な情報は以下の属性セットを通して制御されます。
// アセンブリに関連付けられている情報を変更するには、
// これらの属性値を変更します。
[assembly: AssemblyTitle("Cu-Cyto Viewer")]
[assembly: AssemblyDescription("細胞数計算＆画像ビューア")]
[assembly: AssemblyConfiguration("")]
[assembly: AssemblyCompany("LORDATRO,Inc.")]
[assembly: AssemblyProduct("Cu-Cyto")]
[assembly: AssemblyCopyright("Copyright ©LORDATRO,Inc. 2019")]
[assembly: AssemblyTrademark("")]
[assembly: AssemblyCulture("")]

// ComVisible を false にすると、このアセンブリ内の型は COM コンポーネントから
// 参照できなくなります。COM からこのアセンブリ内にある型にアクセスする場合は、
// その型の ComVisible 属性を true に設定します。
[assembly: ComVisible(false)]

//アセンブリが COM に公開される場合は、次の GUID が typelib の ID になります。
[assembly: Guid("c9a225cc-9e94-40c1-adf2-1bd30b369c78")]

// アセンブリのバージョン情報は、以下の 4 つの値で構成されます:
//
//      メジャー バージョン
//      マイナー バージョン 
//      ビルド番号
//      Revision
//

[assembly: AssemblyVersion("1.1.2.0")]
[assembly: AssemblyFileVersion("1.1.2.0")]
