// A stand-in for the Excel program: started as `EXCEL.EXE /e "file.xls"`, it prints each
// sheet's name and cells as text and exits.
using System;
using System.IO;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;

namespace ExcelProgram
{
    static class Program
    {
        static int Main(string[] args)
        {
            // Started by a path with backslashes, the program's folder is not where the runtime
            // looks for NPOI, so NPOI is loaded from the folder of this file.
            AppDomain.CurrentDomain.AssemblyResolve += delegate(object sender, ResolveEventArgs e)
            {
                string folder = Path.GetDirectoryName(typeof(Program).Assembly.Location.Replace('\\', '/'));
                string path = Path.Combine(folder, new System.Reflection.AssemblyName(e.Name).Name + ".dll");
                return File.Exists(path) ? System.Reflection.Assembly.LoadFrom(path) : null;
            };
            return Print(args);
        }

        static int Print(string[] args)
        {
            string file = null;
            foreach (string arg in args)
                if (!(arg.Length == 2 && arg[0] == '/'))
                    file = arg;
            if (file == null || !File.Exists(file))
            {
                Console.Error.WriteLine("EXCEL: no workbook to open");
                return 1;
            }
            using (FileStream stream = File.OpenRead(file))
            {
                HSSFWorkbook book = new HSSFWorkbook(stream);
                DataFormatter formatter = new DataFormatter();
                for (int s = 0; s < book.NumberOfSheets; s++)
                {
                    ISheet sheet = book.GetSheetAt(s);
                    Console.WriteLine("[" + sheet.SheetName + "]");
                    for (int r = sheet.FirstRowNum; r <= sheet.LastRowNum; r++)
                    {
                        IRow row = sheet.GetRow(r);
                        if (row == null)
                            continue;
                        string[] cells = new string[Math.Max((int)row.LastCellNum, 0)];
                        for (int c = 0; c < cells.Length; c++)
                            cells[c] = row.GetCell(c) == null ? "" : formatter.FormatCellValue(row.GetCell(c));
                        Console.WriteLine(string.Join("\t", cells));
                    }
                }
            }
            return 0;
        }
    }
}
