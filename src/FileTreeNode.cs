/*
 * Builds a tree of file lists and byte totals for directories. Each node collects FileInfo entries
 * through AddFiles and adds their lengths to its own total, and child nodes are attached through
 * Nodes. The recursive methods then sum lengths and counts over a subtree. Sorting orders files
 * and child nodes largest first, using subtree totals that GetFileLenghtRecursive caches in every
 * node.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace CheckDbUpdate
{
    class FileTreeNode
    {
        private string name = "";
        private long fileLenghtByte;
        private List<FileTreeNode> nodes = new List<FileTreeNode>();
        private List<FileInfo> files = new List<FileInfo>();
        /// <summary>
        /// Stays -1 until GetFileLenghtRecursive runs, then holds the last computed subtree total;
        /// files added later do not update it, yet the node comparison reads it.
        /// </summary>
        protected long totalLenghtByteTree = -1;

        public long FileLenght
        {
            get { return fileLenghtByte; }
        }

        public int FileCount
        {
            get { return files.Count; }
        }

        public List<FileInfo> Files
        {
            get { return files; }
        }

        public List<FileTreeNode> Nodes
        {
            get { return nodes; }
            set { nodes = value; }
        }


        public FileTreeNode(string Name)
        {
            name = Name;
        }

        public override string ToString()
        {
            return name;
        }

        public long AddFiles(DirectoryInfo di, string searchPattern, SearchOption searchOption)
        {
            // A missing directory adds nothing and returns 0, so GetFiles is never called on it.
            if (!di.Exists) return 0;

            long fileLenght = 0;
            foreach (FileInfo file in di.GetFiles(searchPattern, searchOption))
            {
                files.Add(file);
                fileLenght += file.Length;
            }
            // The node's total keeps growing across calls, so adding the same directory twice
            // counts its files twice.
            fileLenghtByte += fileLenght;

            return fileLenght;
        }

        public long AddFiles(DirectoryInfo diRootDir, string subDir, string searchPattern)
        {
            DirectoryInfo di = new DirectoryInfo(Path.Combine(diRootDir.FullName, subDir));
            return AddFiles(di, searchPattern, SearchOption.TopDirectoryOnly);
        }

        public long AddFilesRecursive(DirectoryInfo diRootDir, string subDir, string searchPattern)
        {
            DirectoryInfo di = new DirectoryInfo(Path.Combine(diRootDir.FullName, subDir));
            return AddFiles(di, searchPattern, SearchOption.AllDirectories);
        }

        public long GetFileLenghtRecursive()
        {
            // Each node stores its own total on the way back up; a node with 100 bytes and
            // children totalling 30 and 20 stores 150.
            totalLenghtByteTree = fileLenghtByte;
            foreach (FileTreeNode node in nodes)
            {
                totalLenghtByteTree += node.GetFileLenghtRecursive();
            }

            return totalLenghtByteTree;
        }

        public int GetFileCountRecursive()
        {
            int fileCount = files.Count;
            foreach (FileTreeNode node in nodes)
            {
                fileCount += node.GetFileCountRecursive();
            }

            return fileCount;
        }

        public void SortByLenghtRecursive()
        {
            SortNodesByLenghtRecursive(true);
        }

        private void SortNodesByLenghtRecursive(bool updateFileLenght)
        {
            // Only the outermost call recomputes, because that one pass already stores totals in
            // every descendant; nested calls pass false so no subtree is summed again.
            if (updateFileLenght) GetFileLenghtRecursive();

            foreach (FileTreeNode node in nodes)
            {
                node.SortNodesByLenghtRecursive(false);
            }

            files.Sort(CompareFilesByLength);
            nodes.Sort(CompareNodesByLength);
        }

        private static int CompareNodesByLength(FileTreeNode n1, FileTreeNode n2)
        {
            // Negating the comparison sorts in descending order, so a node totalling 150 comes
            // before one totalling 40.
            return -1 * n1.totalLenghtByteTree.CompareTo(n2.totalLenghtByteTree);
        }

        private static int CompareFilesByLength(FileInfo f1, FileInfo f2)
        {
            return -1 * f1.Length.CompareTo(f2.Length);
        }
    }
}
