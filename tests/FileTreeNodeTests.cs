/*
 * Tests how FileTreeNode collects files from a folder and sums sizes and counts over a node tree,
 * and how it sorts that tree by size. Each test gets its own random temp folder, because xUnit
 * builds a new instance per test, and Dispose deletes that folder.
 */
using System;
using System.IO;
using Xunit;

namespace CheckDbUpdate.Tests
{
    public class FileTreeNodeTests : IDisposable
    {
        private readonly DirectoryInfo root = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()));

        public void Dispose()
        {
            root.Delete(true);
        }

        /// <summary>
        /// Writes a file of zero bytes of the given length, creating its folders first, so that
        /// sizes in bytes are exact.
        /// </summary>
        private void CreateFile(string path, int length)
        {
            FileInfo file = new FileInfo(Path.Combine(root.FullName, path));
            file.Directory.Create();
            File.WriteAllBytes(file.FullName, new byte[length]);
        }

        [Fact]
        public void AddFilesOnMissingFolderAddsNothing()
        {
            FileTreeNode node = new FileTreeNode("node");
            // A missing folder is not an error: nothing is added and the count stays 0.
            Assert.Equal(0, node.AddFiles(root, "missing", "*.*"));
            Assert.Equal(0, node.FileCount);
        }

        [Fact]
        public void TotalsAndCountsIncludeAllDescendants()
        {
            CreateFile("own.txt", 10);
            CreateFile("a/five.txt", 5);
            CreateFile("b/c/seven.txt", 7);
            FileTreeNode node = new FileTreeNode("node");
            FileTreeNode childA = new FileTreeNode("a");
            FileTreeNode childB = new FileTreeNode("b");
            // AddFiles takes only the named folder itself, while AddFilesRecursive also takes b/c.
            node.AddFiles(root, ".", "*.txt");
            childA.AddFiles(root, "a", "*.txt");
            childB.AddFilesRecursive(root, "b", "*.*");
            node.Nodes.Add(childA);
            node.Nodes.Add(childB);
            // Sums over the node and all descendants: 10 + 5 + 7 = 22 bytes in 3 files.
            Assert.Equal(22, node.GetFileLenghtRecursive());
            Assert.Equal(3, node.GetFileCountRecursive());
        }

        [Fact]
        public void SortPutsLargestNodesAndFilesFirst()
        {
            CreateFile("small/s.dat", 1);
            CreateFile("large/l1.dat", 20);
            CreateFile("large/l2.dat", 30);
            FileTreeNode node = new FileTreeNode("node");
            FileTreeNode small = new FileTreeNode("small");
            FileTreeNode large = new FileTreeNode("large");
            small.AddFiles(root, "small", "*.dat");
            large.AddFiles(root, "large", "*.dat");
            node.Nodes.Add(small);
            node.Nodes.Add(large);
            // Sorts each level by total length, largest first: large (50 bytes) before small (1
            // byte), and within large l2.dat (30) before l1.dat (20).
            node.SortByLenghtRecursive();
            Assert.Same(large, node.Nodes[0]);
            Assert.Equal("l2.dat", large.Files[0].Name);
        }
    }
}
