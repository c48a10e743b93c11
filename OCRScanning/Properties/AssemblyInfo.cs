using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("OCRScanning.Tests")]
