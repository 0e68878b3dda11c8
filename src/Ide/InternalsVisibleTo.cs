using System.Runtime.CompilerServices;

// The tests reach the parts' internal view models (the cloud backup pages) as the pages do.
[assembly: InternalsVisibleTo("Tests")]
