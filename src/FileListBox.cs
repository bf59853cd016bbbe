using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.IO;
using System.Windows.Threading;

namespace FileListBox
{
    public class FileListBox : ListBox
    {
        // Obiekt FileSystemWatcher
        FileSystemWatcher fsw;

        // zdarzenie zgłaszane, gdy plik zostanie dodany, usunięty albo
        // zostanie zmieniona jego nazwa

        public delegate void ZmianaPlikuRoutedEventHandler(Object sender, ZmianaPlikuRoutedEventArgs e);
        /// <summary>
        /// Bubbling lets a parent window handle the change without subscribing to this control
        /// directly.
        /// </summary>
        public static readonly RoutedEvent zmianaPliku =
            EventManager.RegisterRoutedEvent("Zmiana pliku", RoutingStrategy.Bubble, typeof(ZmianaPlikuRoutedEventHandler), typeof(FileListBox));

        public class ZmianaPlikuRoutedEventArgs : RoutedEventArgs
        {
            private RodzajZmianyPliku zmiana;
            private string nazwa;
            private string poprzedniaNazwa;

            public ZmianaPlikuRoutedEventArgs(RodzajZmianyPliku zmiana, string nazwa, string poprzedniaNazwa)
            {
                this.zmiana = zmiana;
                this.nazwa = nazwa;
                this.poprzedniaNazwa = poprzedniaNazwa;
            }

            public RodzajZmianyPliku Zmiana
            {
                get
                {
                    return this.zmiana;
                }
            }
            public string Nazwa
            {
                get
                {
                    return this.nazwa;
                }
            }

            public string PoprzedniaNazwa
            {
                get
                {
                    return this.poprzedniaNazwa;
                }
            }
        }
        // Propercja Filtr - ustawienie filtru nazwy pliku lub pobranie
        // aktualnego filtru
        public string Filtr
        {
            get
            {
                return this.fsw.Filter;
            }
            set
            {
                fsw.Filter = value;
                WczytajListePlikow();
            }
        }
        // Propercja ŚledzenieZmian - włączenie/wyłączenie reakcji na
        // zmiany w katalogu
        public bool ŚledzenieZmian
        {
            get
            {
                return fsw.EnableRaisingEvents;
            }
            set
            {
                fsw.EnableRaisingEvents = value;
            }
        }

        DirectoryInfo di; // obiekt do obługi informacji o katalogu
        // Propercja ŚcieżkaKatalogu - ustawienie śćieżki do
        // śledzonego katalogu lub jej pobranie

        public string ŚcieżkaKatalogu
        {
            get
            {
                // zwraca pełną ścieżkę do katalogu
                // (setter zapisuje ją w obiekcie FileSystemWatcher już jako pełną)
                return fsw.Path;
            }
            set
            {
                // ustawia scieżkę do katalogu lub wyświetla komunikat
                if (Directory.Exists(value))
                {
                    // The watcher path changes only for an existing directory; otherwise the old
                    // path and list are kept and a message is shown. It is kept as a full path, so a
                    // later change of the current directory moves neither the watcher nor the list.
                    fsw.Path = System.IO.Path.GetFullPath(value);
                    if (!WczytajListePlikow())
                        MessageBox.Show("Zmiana katalogu nie powiodła się");
                }
                else
                    MessageBox.Show("Wskazany katalog nie istnieje");
            }
        }

        /* Konstruktor inicjuje obiekt FileSystemWatcher
         *  ustawia domyślną wartość właściwości ŚcieżkaKatalogu na
         * bieżący katalog */

        public FileListBox()
        {
            fsw = new FileSystemWatcher();
            // inicjuje zdarzenia FileSystemWatcher
            fsw.EnableRaisingEvents = false;
            // With "*" every file is listed until Filtr is set; setting Filtr later reloads the
            // list with the new filter.
            fsw.Filter = "*"; // zezwolenie na śledzenie wszystkich plików
            // Assigning an empty path here is allowed only because raising events is still off;
            // the real path is set below.
            fsw.Path = string.Empty; // domyslnie brak ścieżki
            fsw.IncludeSubdirectories = false; // brak śledzenia podkatalogów

            // Tracking stays off while the constructor sets the path, so no event can fire before
            // the handlers and the first list exist.
            ŚledzenieZmian = false;
            // ustalenie tego co ma się dziać przy zmianach
            fsw.Created += new FileSystemEventHandler(fsw_Created);
            fsw.Deleted += new FileSystemEventHandler(fsw_Deleted);
            fsw.Renamed += new RenamedEventHandler(fsw_Renamed);
            // ustawienie zawartości ListBox-a na bieżący katalog
            ŚcieżkaKatalogu = ".";
            // Tracking starts only after the first list is loaded, so later events always find a
            // filled list to reload.
            ŚledzenieZmian = true;
        }

        /* Obsługa zdarzeń tworzenia, usuwania lub zmiany nazwy pliku
         * kiedy  którekolwiek z tych zdarzeń występuje, ListBox
         * jest ponownie wypełniany i podnoszona zdarzenie
         * ZmianaPliku. Ponieważ Filewatcher działa w oddzielnym wątku
         * musimy użyć Dispatcher.Invoke, aby zmiany w ListBox-ie
         * zostały wykonane w wątku interfejsu */

        void fsw_Created(object sender, FileSystemEventArgs e)
        {

            // FileSystemWatcher raises this on a worker thread, so the reload and the routed event
            // are marshalled to the UI thread; Invoke blocks the watcher thread until the list is
            // rebuilt.
            this.Dispatcher.Invoke(DispatcherPriority.Normal,
            new Action(
            delegate()
            {
                // The whole list is reloaded rather than patched, so the items always match the
                // directory after each change, whatever order events arrive in.
                WczytajListePlikow();
                RaiseZmianaPlikuEvent(RodzajZmianyPliku.Nowy, e.Name, string.Empty);
            }
            ));
        }

        void fsw_Deleted(object sender, FileSystemEventArgs e)
        {
            this.Dispatcher.Invoke(DispatcherPriority.Normal,
            new Action(
            delegate()
            {
                WczytajListePlikow();
                RaiseZmianaPlikuEvent(RodzajZmianyPliku.Usuniety, e.Name, string.Empty);
            }
            ));
        }

        void fsw_Renamed(object sender, RenamedEventArgs e)
        {
            this.Dispatcher.Invoke(DispatcherPriority.Normal,
            new Action(
            delegate()
            {
                WczytajListePlikow();
                // Only a rename passes the old name; created and deleted events send an empty
                // string as the previous name.
                RaiseZmianaPlikuEvent(RodzajZmianyPliku.ZmianaNazwy, e.Name, e.OldName);
            }
            ));
        }

        public event ZmianaPlikuRoutedEventHandler ZmianaPliku
        {
            add
            {
                AddHandler(zmianaPliku, value);
            }

            remove
            {
                RemoveHandler(zmianaPliku, value);
            }

        }

        // prywatna metoda umożliwiająca z poziomu klasy przygotowanie obiektu typu ZmianaPlikuRoutedEventArgs
        private void RaiseZmianaPlikuEvent(RodzajZmianyPliku zmiana, string nazwa, string poprzedniaNazwa)
        {
            ZmianaPlikuRoutedEventArgs newEventArgs = new ZmianaPlikuRoutedEventArgs(zmiana, nazwa, poprzedniaNazwa);
            // The args must carry the registered routed event before RaiseEvent, or WPF cannot
            // route them.
            newEventArgs.RoutedEvent = zmianaPliku;
            RaiseEvent(newEventArgs);
        }

        /*  Wczytuje listę folderów (w nawiasach kwadratowych) i plików
         * pasujących do filtru z katalogu wskazanego przez obiekt
         * DirectoryInfo */

        private bool WczytajListePlikow()
        {
            // Clearing comes before the try, so a failed read leaves the list empty or with only
            // the items added before the error.
            this.Items.Clear();
            try
            {
                // The path is read back through the property, so it is the full path of whatever
                // the watcher holds, not the raw value that was assigned.
                di = new DirectoryInfo(ŚcieżkaKatalogu);
                // Folders are added first, in square brackets, and the name filter is never
                // applied to them; only files are filtered.
                DirectoryInfo[] drs = di.GetDirectories();
                foreach (DirectoryInfo d in drs)
                    this.Items.Add("[" + d + "]");
                // zwraca nazwy plików pasujących do filtru
                FileInfo[] fls = di.GetFiles(Filtr);
                foreach (FileInfo fl in fls)
                    this.Items.Add(fl.Name);
                return true;
            }
            catch (Exception ex)
            {
                // Any error while reading is shown to the user and reported as false, and the list
                // stays cleared or partly filled.
                MessageBox.Show("Błąd: " + ex.Message);
                return false;
            }
        }
        public enum RodzajZmianyPliku { Nowy, Usuniety, ZmianaNazwy }
    }
}
