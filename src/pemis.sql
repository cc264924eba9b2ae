-- The tables of the PEMIS database (schema PMIS) that src/Sql.cs reads, with the columns its queries name.
-- One statement that SQL Server (in the database PEMIS) and PostgreSQL (in the database pemis) both run.
CREATE SCHEMA PMIS
    CREATE TABLE nhom_cvhnay (
        manhom_cvhnay varchar(10) NOT NULL PRIMARY KEY
    )
    CREATE TABLE cvhnay (
        macvhnay varchar(10) NOT NULL PRIMARY KEY,
        ma_nhomcvhnay varchar(10) NULL
    )
    CREATE TABLE nhom_cvdgiao (
        manhom_cvdgiao varchar(10) NOT NULL PRIMARY KEY
    )
    CREATE TABLE cvdgiao (
        macvdgiao varchar(10) NOT NULL PRIMARY KEY,
        ma_nhomcvdgiao varchar(10) NULL
    )
    CREATE TABLE soyeu (
        shcc varchar(20) NOT NULL PRIMARY KEY,
        malcbo varchar(10) NULL,
        macvhnay varchar(10) NULL,
        macvdgiao varchar(10) NULL,
        ma_gioitinh int NULL,
        madantoc varchar(10) NULL,
        nvdang date NULL,
        ncthuc date NULL,
        malidonghiviec varchar(10) NULL,
        ma_tdchuan varchar(10) NULL,
        manvu varchar(10) NULL,
        macvdthe varchar(10) NULL,
        macvcquyen varchar(10) NULL,
        macvknhiem varchar(10) NULL
    );
