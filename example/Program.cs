/*
 * Prints, for one school, each party-member count as an all / women pair, then the eight teacher
 * totals of TongHopThongTin. It takes two arguments: the SQL Server connection string and the
 * school code. One Sql, built from the connection string, serves every call.
 */
using System;

namespace SQLMnE.Example
{
    // Usage: Example "<SQL Server connection string>" <school code (8 characters)>
    public class Program
    {
        public static void Main(string[] args)
        {
            // With fewer than two arguments, an IndexOutOfRangeException is thrown here or on the
            // next line, before anything is printed.
            Sql sql = new Sql(args[0]);
            string mashcc = args[1];
            Console.WriteLine("PEMIS found: " + sql._Pemis);
            Console.WriteLine("Party members (all / women):");
            // Each pair calls the same method twice, false for all and true for women, so every
            // figure printed is one call.
            Console.WriteLine("  teachers, permanent: " + sql.GiaoVienBienCheDangVien(mashcc, false) + " / " + sql.GiaoVienBienCheDangVien(mashcc, true));
            Console.WriteLine("  teachers, contract: " + sql.GiaoVienHopDongDangVien(mashcc, false) + " / " + sql.GiaoVienHopDongDangVien(mashcc, true));
            Console.WriteLine("  teachers, visiting: " + sql.GiaoVienThinhGiangDangVien(mashcc, false) + " / " + sql.GiaoVienThinhGiangDangVien(mashcc, true));
            Console.WriteLine("  teachers, minority: " + sql.GiaoVienDanTocDangVien(mashcc, false) + " / " + sql.GiaoVienDanTocDangVien(mashcc, true));
            Console.WriteLine("  managers, permanent: " + sql.CanBoBienCheDangVien(mashcc, false) + " / " + sql.CanBoBienCheDangVien(mashcc, true));
            Console.WriteLine("  managers, contract: " + sql.CanBoHopDongDangVien(mashcc, false) + " / " + sql.CanBoHopDongDangVien(mashcc, true));
            Console.WriteLine("  managers, visiting: " + sql.CanBoThinhGiangDangVien(mashcc, false) + " / " + sql.CanBoThinhGiangDangVien(mashcc, true));
            Console.WriteLine("  managers, minority: " + sql.CanBoDanTocDangVien(mashcc, false) + " / " + sql.CanBoDanTocDangVien(mashcc, true));
            Console.WriteLine("  staff, permanent: " + sql.NhanVienBienCheDangVien(mashcc, false) + " / " + sql.NhanVienBienCheDangVien(mashcc, true));
            Console.WriteLine("  staff, contract: " + sql.NhanVienHopDongDangVien(mashcc, false) + " / " + sql.NhanVienHopDongDangVien(mashcc, true));
            Console.WriteLine("  staff, visiting: " + sql.NhanVienThinhGiangDangVien(mashcc, false) + " / " + sql.NhanVienThinhGiangDangVien(mashcc, true));
            Console.WriteLine("  staff, minority: " + sql.NhanVienDanTocDangVien(mashcc, false) + " / " + sql.NhanVienDanTocDangVien(mashcc, true));
            // The two strings are SQL conditions. "1 = 1" leaves the first filter open; the second
            // keeps rows whose manhom_cvhnay is 02 to 05. With false, the visiting columns are
            // filled from kind 9 rather than kind 7.
            int[] tong = sql.TongHopThongTin(mashcc, "1 = 1", "manhom_cvhnay in ('02', '03', '04', '05')", false);
            // string.Join prints the eight values in the order the label lists, separated by
            // single spaces.
            Console.WriteLine("Teachers [permanent, women, contract, women, visiting, women, minority, women]: " + string.Join(" ", tong));
        }
    }
}
