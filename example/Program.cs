using System;
using System.Windows;

namespace FileListBox.Przyklad
{
    // Przykładowe okno z kontrolką FileListBox:
    // Example.exe [katalog] [filtr]
    class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            FileListBox lista = new FileListBox();
            // najpierw filtr, aby wczytanie katalogu już go uwzględniło
            if (args.Length > 1)
                lista.Filtr = args[1];
            if (args.Length > 0)
                lista.ŚcieżkaKatalogu = args[0];

            Window okno = new Window();
            okno.Title = lista.ŚcieżkaKatalogu;
            okno.Content = lista;
            // zdarzenie ZmianaPliku wędruje w górę i obsługuje je samo okno
            okno.AddHandler(FileListBox.zmianaPliku, new FileListBox.ZmianaPlikuRoutedEventHandler(
                delegate(object sender, FileListBox.ZmianaPlikuRoutedEventArgs e)
                {
                    okno.Title = e.Zmiana + ": " + e.Nazwa + " (poprzednio: " + e.PoprzedniaNazwa + ")";
                }));

            new Application().Run(okno);
        }
    }
}
