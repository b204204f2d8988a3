create table menuPs (id integer primary key, itemName text, type text, price int, quantity int);
create table selecteds (id integer primary key, name text, itemName text, price int, quantity int);
create table userInfoes (id integer primary key, name text, email text, phone text);
create table users (id integer primary key, name text, password text);
insert into users (name, password) values ('admin', 'admin');
